/*
 * Shapes for deserializing a Slack history reply: the ok flag, the latest marker and the message
 * list, with each message's ids, ts, user, text and type kept as strings.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace RendaNia.Model
{
    public class SlackMessageModel 
    {
        public bool ok { get; set; }
        public string latest { get; set; }
        public List<MessageDTO> messages { get; set; }
    }

    public class MessageDTO
    {
        public string client_msg_id { get; set; }
        public string team { get; set; }
        public string ts { get; set; }
        public string user { get; set; }
        public string text { get; set; }
        public string type { get; set; }
    }
}

/*
 * Pages a Slack channel's history into tbl_slack_message and a Word document. Each pass reads the
 * largest stored ts and requests up to 1000 messages from that ts on, inclusive. It inserts the
 * ones not yet stored and adds their sender, time and text to the document. User ids are swapped
 * for display names from lstUser before storing. Paging stops once the stored maximum stops
 * changing or a batch comes back empty, and the document is then written under Slack/ with today's
 * date in its name.
 */
using HtmlAgilityPack;
using Microsoft.Win32;
using RaltaVia.Common;
using Newtonsoft.Json;
using NPOI.Util;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.Common;
using WpfApp1.Model;
using WpfApp1.NhatTruyen;

namespace RendaNia.Repository.SlackMessage
{
    public partial class SlackMessageRepository : BaseRepository
    {
        /// <summary>
        /// Pairs of Slack user id (key) and display name (value), applied as plain text
        /// replacements in list order.
        /// </summary>
        List<Item> lstUser;
        public SlackMessageRepository()
        {
            lstUser = new List<Item>();
            lstUser.Add(new Item()
            {
                key = "UCQ59T78S",
                value = "Mai Tran"
            });
            lstUser.Add(new Item()
            {
                key = "U5BQTHTM0",
                value = "Kimura"
            });
            lstUser.Add(new Item()
            {
                key = "USA1H9TNZ",
                value = "Tanaka"
            });
            lstUser.Add(new Item()
            {
                key = "UCM6D9XD0",
                value = "Ogawa"
            });
            lstUser.Add(new Item()
            {
                key = "UFAKY6K7F",
                value = "MoriyaKenji"
            });
        }
        /// <summary>
        /// Progress and each message's text are posted through the dispatcher, so the controls stay
        /// on the UI thread while this method runs elsewhere.
        /// </summary>
        public async Task DownloadSlackMessageAsync(ProgressBar prgbar, TextBlock txtChap, TextBox txtStatus, FileStream fileImage)
        {
            bool isexit = false;
            string lastts = string.Empty;

            XWPFDocument doc = new XWPFDocument();
            // A borderless table with one row of two empty cells sits at the top of the document,
            // and the message paragraphs follow it.
            XWPFTable table = doc.CreateTable();

            XWPFTableRow tableRowOne = table.GetRow(0);

            table.SetBottomBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");
            table.SetTopBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");
            table.SetLeftBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");
            table.SetInsideHBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");
            table.SetInsideVBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");
            table.SetRightBorder(XWPFTable.XWPFBorderType.NONE, 0, 0, "");

            tableRowOne.GetCell(0).SetText("");
            tableRowOne.AddNewTableCell().SetText("");

            NPOI.POIXMLProperties p = doc.GetProperties();
            NPOI.CoreProperties core = p.CoreProperties;
            core.Creator = "fb.me/RendaNia";
            core.Description = "RendaNia";
            core.Identifier = "RendaNia";

            while (!isexit)
            {
                string token = "";
                string channel = "CCQ8TJVQD";
                string api = "channels.history";
                // Oldest ts requested while the table holds no messages yet, that is, while the
                // maximum reads "0".
                double ts = 1553053277.0004;
                // ISNULL takes the type of its first argument, so an empty table yields the text
                // "0", which GetString can read.
                string sqlmaxnum = @"select ISNULL(MAX(ts),0) maxnum from[tbl_slack_message]";
                
                DbDataReader maxnum = db.GetDataReader(sqlmaxnum, null, CommandType.Text);
                maxnum.Read();
                var max = maxnum.GetString(0);
                maxnum.Close();
                // The pass that finds the same maximum as the pass before still fetches and walks
                // its batch; its already stored messages are skipped by the count check.
                if (lastts != max)
                {
                    lastts = max;
                }
                else
                {
                    isexit = true;
                }
                // Parsed with the invariant culture because ts values use a dot as the decimal
                // separator.
                if (max.Trim() != "0")
                {
                    ts = Convert.ToDouble(max.Trim(), CultureInfo.InvariantCulture);
                }
                // The {3} placeholder is the API method in the path. With inclusive=true the
                // message at oldest comes back again; it is already stored, so it is skipped
                // below.
                var url = string.Format(CultureInfo.InvariantCulture, "https://slack.com/api/{3}?token={0}&channel={1}&oldest={2}&limit=1000&inclusive=true", token, channel, ts, api);
                string responsData = await JsonCommon.DoJSONGetAsync(url);
                var res = JsonConvert.DeserializeObject<RendaNia.Model.SlackMessageModel>(responsData);
                // Ordered by ts so rows and document paragraphs follow the channel's time order;
                // ts is compared as a string here, which works while all values have the same
                // digit count.
                // An error reply, or an empty one for a failed request, has no messages and ends
                // the paging like an empty batch.
                var messages = (res?.messages ?? new List<RendaNia.Model.MessageDTO>()).OrderBy(n => n.ts).ToList();
                if (messages.Count == 0)
                {
                    isexit = true;
                }
                // The counter i drives the progress bar, which reaches 100 on the batch's last
                // message; for example, message 3 of 12 gives 300 / 12 = 25.
                int i = 0;
                // Each message is checked against the table by client_msg_id; a message without
                // one, such as a bot message, is looked up and stored under its ts instead.
                foreach (var m in messages)
                {
                    i++;
                    string sqlcount = @"select count(*) from tbl_slack_message where client_msg_id = @client_msg_id";
                    List<DbParameter> countparameters = new List<DbParameter>();
                    countparameters.Add(new System.Data.SqlClient.SqlParameter("client_msg_id", m.client_msg_id ?? m.ts));
                    DbDataReader countreader = db.GetDataReader(sqlcount, countparameters, CommandType.Text);
                    countreader.Read();
                    var count = countreader.GetInt32(0);
                    countreader.Close();
                    // Invoke waits until the UI thread has run the update, so the captured i is
                    // read before the loop moves on.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        int percent = i * 100 / messages.Count;
                        prgbar.Value = percent;
                        txtStatus.AppendText(m.text + "\n");
                        txtStatus.ScrollToEnd();
                    }));
                    // Only unseen messages are stored and written to the document, though every
                    // message in the batch was already echoed to the status box.
                    if (count == 0)
                    {
                        // Each lstUser id in the text is replaced by its name in turn; the status
                        // box shows the raw text, while the table and document get the replaced
                        // text.
                        var text = lstUser.Aggregate(m.text, (current, value) => current.Replace(value.key, value.value));
                        var user = lstUser.Aggregate(m.user ?? string.Empty, (current, value) => current.Replace(value.key, value.value));
                        string strsql = @"INSERT [dbo].[tbl_slack_message] ([client_msg_id], [team], [ts], [user], [text], [type]) VALUES (@client_msg_id, @team, @ts, @user, @text, @type)";

                        List<DbParameter> parameters = new List<DbParameter>();
                        // Uses the same fallback to ts as the count query, so a later pass finds
                        // this row again.
                        parameters.Add(new System.Data.SqlClient.SqlParameter("client_msg_id", m.client_msg_id ?? m.ts));
                        parameters.Add(new System.Data.SqlClient.SqlParameter("team", m.team == null ? "" : m.team));
                        parameters.Add(new System.Data.SqlClient.SqlParameter("ts", m.ts));
                        parameters.Add(new System.Data.SqlClient.SqlParameter("user", m.user ?? string.Empty));
                        parameters.Add(new System.Data.SqlClient.SqlParameter("text", text));
                        parameters.Add(new System.Data.SqlClient.SqlParameter("type", m.type));
                        db.ExecuteNonQuery(strsql, parameters, CommandType.Text);

                        XWPFParagraph user_para = doc.CreateParagraph();
                        XWPFRun user_title = user_para.CreateRun();
                        user_title.SetText(user);

                        user_title.IsBold = true;
                        // The ts is seconds since the Unix epoch; the time is shown without
                        // conversion to local time, and the minute format drops seconds and
                        // fractions.
                        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        dateTime = dateTime.AddSeconds(Convert.ToDouble(m.ts, CultureInfo.InvariantCulture));
                        XWPFRun user_time = user_para.CreateRun();
                        user_time.SetText(" " + dateTime.ToString("yyyy/MM/dd HH:mm"));

                        XWPFParagraph para = doc.CreateParagraph();
                        XWPFRun title = para.CreateRun();
                        // Angle brackets are stripped, so a mention <@id> whose id is listed shows
                        // as @name.
                        title.SetText(text.Replace("<", string.Empty).Replace(">", string.Empty));
                        // The carriage return leaves a gap after each message.
                        title.AddCarriageReturn();
                    }
                }
            }
            // The relative path resolves against the current directory, and FileMode.Create
            // overwrites a file from the same day.
            FileStream out1 = new FileStream(string.Format("Slack/message{0}.docx", DateTime.Now.ToString("yyyyMMdd")), FileMode.Create);
            doc.Write(out1);
            out1.Close();
        }
    }
}

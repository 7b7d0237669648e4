/*
 * Holds an HTTP status code and the response body as text.
 */
using System.Net;

namespace RaltaVia.Models.Json
{
    public class ResponsDataModel
    {
        public HttpStatusCode ResponsStatusCode { get; set; }
        public string ResponsContent { get; set; }
    }
}

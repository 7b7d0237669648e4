/*
 * Handles outgoing HTTP calls and JSON serialization for the rest of the program. CreatePostData
 * turns a data-contract object into JSON content that DoJSONPost sends, UpLoadFilePost sends
 * multipart bodies the same way, and the GET helpers fetch text. The HttpClient methods build and
 * dispose a new client on each call. Except DoJSONGetAsync, they return the status and body in a
 * ResponsDataModel rather than throwing on an error status. The only shared state is the static
 * certificate callback, which DoJSONPost, UpLoadFilePost and DoJSONGet each reassign before
 * sending.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using RaltaVia.Models.Json;
using System.IO;
using System.Net.Security;
using System;

namespace RaltaVia.Common
{
    public class JsonCommon
    {
        /// <summary>
        /// Returns the status code and body whatever the status, so a 404 or 500 comes back as data
        /// for the caller to check; only transport failures or a timeout raise exceptions. A null
        /// or empty token sends no Authorization header.
        /// </summary>
        public static async Task<ResponsDataModel> DoJSONPost(string url, StringContent content, string token, bool isTimeOut = false)
        {
            var theUri = new System.Uri(url);
            HttpClient aClient = new HttpClient();
            if (isTimeOut)
            {
                // Without the flag, HttpClient's default timeout applies.
                aClient.Timeout = System.TimeSpan.FromMinutes(10);
            }
            aClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(token))
            {
                aClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            }
            // Uri.Host holds only the host name, so any port in url is left out of this header.
            aClient.DefaultRequestHeaders.Host = theUri.Host;
            // Replaces the process-wide ServicePointManager callback with one that accepts a
            // certificate only when no SSL policy error was reported; because it is static, each
            // call overwrites the callback for everything in the process.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((object sender,
                X509Certificate certificate, X509Chain chain,
                SslPolicyErrors sslPolicyErrors)
                => sslPolicyErrors == SslPolicyErrors.None);
            using (aClient)
            using (var aResponse = await aClient.PostAsync(theUri, content))
            {
                System.Console.WriteLine("abc");
                return new ResponsDataModel
                {
                    ResponsStatusCode = aResponse.StatusCode,
                    ResponsContent = await aResponse.Content.ReadAsStringAsync()
                };
            }
        }

        /// <summary>
        /// Same flow as DoJSONPost but for a multipart body such as a file upload; the Accept
        /// header still asks for JSON.
        /// </summary>
        public static async Task<ResponsDataModel> UpLoadFilePost(string url, MultipartFormDataContent content, string token, bool isTimeOut = false)
        {
            var theUri = new System.Uri(url);
            HttpClient aClient = new HttpClient();
            if (isTimeOut)
            {
                aClient.Timeout = System.TimeSpan.FromMinutes(10);
            }
            aClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(token))
            {
                aClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            }
            aClient.DefaultRequestHeaders.Host = theUri.Host;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((object sender,
                X509Certificate certificate, X509Chain chain,
                SslPolicyErrors sslPolicyErrors)
                => sslPolicyErrors == SslPolicyErrors.None);
            using (aClient)
            using (var aResponse = await aClient.PostAsync(theUri, content))
            {
                return new ResponsDataModel
                {
                    ResponsStatusCode = aResponse.StatusCode,
                    ResponsContent = await aResponse.Content.ReadAsStringAsync()
                };
            }
        }

        /// <summary>
        /// Serializes data with the data-contract serializer for type and wraps the JSON as UTF-8
        /// application/json content, ready for DoJSONPost; WriteObject throws if data cannot be
        /// serialized as type.
        /// </summary>
        public static StringContent CreatePostData(Type type, object data)
        {
            StringContent content = null;
            DataContractJsonSerializer ser = new DataContractJsonSerializer(type);

            using (MemoryStream stream = new MemoryStream())
            {
                ser.WriteObject(stream, data);
                // Rewinds the stream so the reader starts at the beginning; left at the end,
                // ReadToEnd would return an empty string.
                stream.Position = 0;

                using (StreamReader reader = new StreamReader(stream))
                {
                    content = new StringContent(reader.ReadToEnd(), Encoding.UTF8, "application/json");
                }
            }
            return content;
        }

        /// <summary>
        /// Same serialization as CreatePostData, returned as the raw JSON string.
        /// </summary>
        public static string CreateJsonData(Type type, object data)
        {
            string jsonData = string.Empty;
            DataContractJsonSerializer ser = new DataContractJsonSerializer(type);

            using (MemoryStream ms = new MemoryStream())
            {
                ser.WriteObject(ms, data);
                ms.Position = 0;

                using (StreamReader sr = new StreamReader(ms))
                {
                    jsonData = sr.ReadToEnd();
                }
            }
            return jsonData;
        }

        /// <summary>
        /// Posts postData synchronously as a URL-encoded form and returns the body. Every exception
        /// is caught, including the WebException raised for an error status, so a failure returns
        /// an empty string, the same as an empty body.
        /// </summary>
        public static string PostForm(string url, string postData)
        {
            string respContent = string.Empty;
            try
            {

                WebRequest req = WebRequest.Create(url);
                req.Method = "POST";
                // ContentLength must be the UTF-8 byte count, not the character count: é is one
                // character but two bytes.
                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = bytes.Length;
                using (Stream os = req.GetRequestStream())
                {
                    os.Write(bytes, 0, bytes.Length); //Push it out there
                }
                using (WebResponse resp = req.GetResponse())
                using (Stream stream = resp.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(stream);
                    respContent = sr.ReadToEnd();
                }
            }
            catch (Exception)
            {

            }
            return respContent;
        }
        /// <summary>
        /// Sends a Referer header only when one is given and never sends an Authorization header;
        /// the result is shaped like DoJSONPost's.
        /// </summary>
        public static async Task<ResponsDataModel> DoJSONGet(string url, string referer)
        {
            var theUri = new System.Uri(url);
            HttpClient aClient = new HttpClient();
            aClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(referer))
            {
                aClient.DefaultRequestHeaders.Add("Referer",referer);
            }
            aClient.DefaultRequestHeaders.Host = theUri.Host;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((object sender,
                 X509Certificate certificate, X509Chain chain,
                 SslPolicyErrors sslPolicyErrors)
                 => sslPolicyErrors == SslPolicyErrors.None);
            using (aClient)
            using (var aResponse = await aClient.GetAsync(theUri))
            {
                return new ResponsDataModel
                {
                    ResponsStatusCode = aResponse.StatusCode,
                    ResponsContent = await aResponse.Content.ReadAsStringAsync()
                };
            }
        }

        /// <summary>
        /// Returns the body only for a 2xx status and an empty string otherwise; network failures
        /// still throw.
        /// </summary>
        public static async Task<string> DoJSONGetAsync(string url)
        {
            using (var client = new HttpClient())
            {
                using (var response = await client.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
            return string.Empty;
        }
    }
}

using System;
using System.Net;

namespace WpfApp1
{
    public class MyWebClient : WebClient
    {
        /// <summary>
        /// Remembers the final URI after redirects. Any error is swallowed and returns null, so
        /// failures show up in the caller, not here.
        /// </summary>
        protected override WebResponse GetWebResponse(WebRequest request)
        {
            WebResponse response = null;
            try
            {
                response = base.GetWebResponse(request);
                _responseUri = response.ResponseUri;
            }
            catch (Exception)
            {
            }
            return response;
        }

        private Uri _responseUri;
        public Uri ResponseUri
        {
            get { return _responseUri; }
        }
    }
}

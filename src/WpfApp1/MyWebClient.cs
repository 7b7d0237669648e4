using System;
using System.Net;

namespace WpfApp1
{
    public class MyWebClient : WebClient
    {
        /// <summary>
        /// Remembers the final URI after redirects. An error is passed on to the caller as it is.
        /// </summary>
        protected override WebResponse GetWebResponse(WebRequest request)
        {
            WebResponse response = base.GetWebResponse(request);
            _responseUri = response.ResponseUri;
            return response;
        }

        private Uri _responseUri;
        public Uri ResponseUri
        {
            get { return _responseUri; }
        }
    }
}

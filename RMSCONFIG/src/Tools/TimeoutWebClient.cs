using System;
using System.Net;

namespace RMSCONFIG.Tools
{
    // Create a WebClient class with timeout
    public class TimeoutWebClient : WebClient
    {
        // Timeout value in ms
        private int timeoutMs;

        // Constructor of the WebClient class with the timeout value.
        public TimeoutWebClient(int timeout)
        {
            // Milliseconds, e.g. 5000 waits 5 seconds.
            timeoutMs = timeout;
            Proxy = null; // this avoids any requests to the proxy, which was the reason of the long timeouts
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // Create the web request
            WebRequest lWebRequest = base.GetWebRequest(uri);

            // Set timeout value
            lWebRequest.Timeout = timeoutMs;

            // Returne the web request instance
            return lWebRequest;
        }
    } // End of TimeoutWebClient
}

using System;

namespace PelriFen.Core.Exceptions
{
    /// <summary>
    /// Thrown when a request to the site's service fails.
    /// </summary>
    public class HttpServiceException : Exception
    {
        public HttpServiceException()
        {
        }
    }
}

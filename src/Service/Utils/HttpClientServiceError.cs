/*
 * Empty marker type placed in a response's Error when GetByteAsync catches a failure.
 */
namespace PelriFen.Core.Service.Utils
{
    public class HttpClientServiceError
    {
        public HttpClientServiceError()
        {
        }
    }
}

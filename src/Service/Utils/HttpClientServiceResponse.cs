/*
 * Result wrapper whose IsSuccess depends only on Content being non-null, not on Error or
 * HttpStatusCode.
 */
namespace PelriFen.Core.Service.Utils
{
    public class HttpClientServiceResponse<T>
    {
        public bool IsSuccess => Content != null;
        public HttpClientServiceError Error { get; set; }
        public T Content { get; set; }
        public int HttpStatusCode { get; set; }
    }
}

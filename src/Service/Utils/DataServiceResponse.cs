namespace PelriFen.Core.Service.Utils
{
    /// <summary>
    /// The result of a data service call: the response, or the error that stopped it.
    /// </summary>
    public class DataServiceResponse<T>
    {
        public DataServiceResponse(T response)
        {
            Response = response;
        }

        public DataServiceResponse(DataServiceError error)
        {
            Error = error;
        }

        public T Response { get; }

        public DataServiceError Error { get; }

        /// <summary>
        /// Set when the response comes from the stored copy instead of the site.
        /// </summary>
        public bool IsOfflineData { get; set; }

        /// <summary>
        /// A missing response counts as failure, as the site answers a rejected request with null.
        /// </summary>
        public bool IsSuccess => Error == null && Response != null;
    }
}

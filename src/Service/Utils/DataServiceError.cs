/*
 * Records why a data service call failed, as an error kind and a message, both fixed at
 * construction.
 */
namespace PelriFen.Core.Service.Utils
{
    public class DataServiceError
    {
        public DataServiceError(DataServiceErrorType errorType, string message)
        {
            ErrorType = errorType;
            Message = message;
        }

        public DataServiceErrorType ErrorType { get; }

        public string Message { get; }
    }
}

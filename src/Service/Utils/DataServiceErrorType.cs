/*
 * Classifies data service failures; default(DataServiceErrorType) is NoConnection, not Unknown, so
 * unset values read as connection errors.
 */
namespace PelriFen.Core.Service.Utils
{
    public enum DataServiceErrorType
    {
        NoConnection,
        Unauthorized,
        Cancellation,
        NotFound,
        Unknown,
        NoSiteUrl,
        DeserializationFailed,
        ImageLoadingFailed,
        MissingCredentials,
        TransferJobFailed
    }
}

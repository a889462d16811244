using System;

namespace ObsaDex.CloudServices.Api.Apis.Upload
{
    /// <summary>
    /// Base type for failures of the storage service.
    /// </summary>
    public class StorageApiException : Exception
    {
        public StorageApiException()
        {
        }

        public StorageApiException(string message) : base(message)
        {
        }

        public StorageApiException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

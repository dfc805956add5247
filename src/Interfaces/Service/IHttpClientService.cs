/*
 * Declares GET requests that answer with a string, bytes or a stream, and a form-urlencoded POST.
 * Each wraps the body in HttpClientServiceResponse and takes an optional CancellationToken that
 * defaults to CancellationToken.None.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Interfaces.Service
{
    /// <summary>
    /// HTTP requests whose bodies come back wrapped in HttpClientServiceResponse.
    /// </summary>
    public interface IHttpClientService
    {
        Task<HttpClientServiceResponse<string>> GetStringAsync(Uri uri, CancellationToken c = default(CancellationToken));
        Task<HttpClientServiceResponse<byte[]>> GetByteAsync(Uri uri, CancellationToken c = default(CancellationToken));
        Task<HttpClientServiceResponse<Stream>> GetStreamAsync(Uri uri, CancellationToken c = default(CancellationToken));
        /// <summary>
        /// The form fields come as a sequence of key-value pairs rather than a dictionary, so the
        /// same key may appear more than once.
        /// </summary>
        Task<HttpClientServiceResponse<string>> PostFormUrlEncodedAsync(Uri uri, IEnumerable<KeyValuePair<string, string>> keyValuePairs, CancellationToken c = default(CancellationToken));
    }
}

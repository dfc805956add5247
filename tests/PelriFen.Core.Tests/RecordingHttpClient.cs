/*
 * Replaces the HTTP client service in tests. String GETs and form POSTs are logged in order in
 * Requests, and every one of them is answered with the single body given to the constructor. Byte
 * and stream downloads throw NotSupportedException, and cancellation tokens are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Tests
{
    /// <summary>
    /// Records the requests in place of HttpClientService and answers each with the same body.
    /// </summary>
    public sealed class RecordingHttpClient : IHttpClientService
    {
        private readonly string _answer;

        public RecordingHttpClient(string answer)
        {
            _answer = answer;
        }

        public List<Uri> Requests { get; } = new List<Uri>();

        /// <summary>
        /// Null until the first form post; each post replaces it with that post's pairs.
        /// </summary>
        public List<KeyValuePair<string, string>> Form { get; private set; }

        public Task<HttpClientServiceResponse<string>> GetStringAsync(Uri uri, CancellationToken c = default)
        {
            Requests.Add(uri);
            return Task.FromResult(new HttpClientServiceResponse<string> { Content = _answer });
        }

        public Task<HttpClientServiceResponse<byte[]>> GetByteAsync(Uri uri, CancellationToken c = default) => throw new NotSupportedException();

        public Task<HttpClientServiceResponse<Stream>> GetStreamAsync(Uri uri, CancellationToken c = default) => throw new NotSupportedException();

        public Task<HttpClientServiceResponse<string>> PostFormUrlEncodedAsync(Uri uri, IEnumerable<KeyValuePair<string, string>> keyValuePairs, CancellationToken c = default)
        {
            // ToList copies the pairs at call time, so a lazily built sequence is captured as
            // sent. The post then goes through GetStringAsync, so it is recorded in Requests too.
            Form = keyValuePairs.ToList();
            return GetStringAsync(uri, c);
        }
    }
}

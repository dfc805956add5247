/*
 * Wraps HttpClient GET and form-POST calls and packs the response body into an
 * HttpClientServiceResponse. Each public method goes through one of two private helpers. The
 * helpers create a new HttpClient for each request and throw WebException on a non-success status.
 * The public method then reads the body as a string, bytes or a stream. Only GetByteAsync turns
 * failures into a response with Error set; the other methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PelriFen.Core.Interfaces.Service;
using PelriFen.Core.Service.Utils;

namespace PelriFen.Core.Service
{
    public class HttpClientService : IHttpClientService
    {
        public async Task<HttpClientServiceResponse<string>> GetStringAsync(Uri uri, CancellationToken c)
        {
            var response = await GetRequestAsync(uri); 
            var content = await response.Content.ReadAsStringAsync(); 
            return new HttpClientServiceResponse<string>{Content = content};
        }

        /// <summary>
        /// Any exception is caught and returned as a response with Error set and Content null, so
        /// IsSuccess is false. This includes the WebException thrown for a non-success status.
        /// </summary>
        public async Task<HttpClientServiceResponse<byte[]>> GetByteAsync(Uri uri, CancellationToken c)
        {
            try
            {
                var response = await GetRequestAsync(uri);
                var content = await response.Content.ReadAsByteArrayAsync();
                return new HttpClientServiceResponse<byte[]> {Content = content};
            }
            catch (Exception e)
            {
                return new HttpClientServiceResponse<byte[]>{Error = new HttpClientServiceError()};
            }

        }

        public async Task<HttpClientServiceResponse<Stream>> GetStreamAsync(Uri uri, CancellationToken c)
        {
            var response = await GetRequestAsync(uri); 
            var content = await response.Content.ReadAsStreamAsync();
            return new HttpClientServiceResponse<Stream> { Content = content };
        }

        public async Task<HttpClientServiceResponse<string>> PostFormUrlEncodedAsync(Uri uri, IEnumerable<KeyValuePair<string, string>> keyValuePairs, CancellationToken c)
        {
            var response = await PostFormUrlEncodedRequestAsync(uri, keyValuePairs);
            var content = await response.Content.ReadAsByteArrayAsync();
            // The raw bytes are decoded as UTF-8, whatever charset the response headers declare.
            var responseString = Encoding.UTF8.GetString(content, 0, content.Length);
            return new HttpClientServiceResponse<string>{Content = responseString};
        }

        private async Task<HttpResponseMessage> GetRequestAsync(Uri uri)
        {
            using (var httpClient = new HttpClient())
            {
                var response = await httpClient.GetAsync(uri);
                // A status outside 200–299 becomes a WebException carrying the code and reason
                // phrase, so this helper only returns successful responses.
                if (!response.IsSuccessStatusCode)
                    throw new WebException(
                        $"HttpResponse status is not success status code: {response.StatusCode}, {response.ReasonPhrase}");
                return response;
            }
        }

        private async Task<HttpResponseMessage> PostFormUrlEncodedRequestAsync(Uri uri, IEnumerable<KeyValuePair<string, string>> keyValuePairs)
        {
            using (var httpClient = new HttpClient())
            {
                // The pairs are sent as an application/x-www-form-urlencoded body. The error
                // thrown below carries the status code but not the reason phrase.
                var content = new FormUrlEncodedContent(keyValuePairs);

                var response = await httpClient.PostAsync(uri, content);
                if (!response.IsSuccessStatusCode)
                    throw new WebException($"HttpResponse status is not success status code: {response.StatusCode}");
                return response;
            }
        }
    }
}

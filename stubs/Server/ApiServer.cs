// Stand-in for the site's web API: the HTTP listener on 127.0.0.1 that hands each request to
// SiteApi, and answers pictures and attachments with a blank image.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace PelriFen.Server
{
    public class ApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly SiteApi _api;

        public ApiServer(string dataPath)
        {
            _api = new SiteApi(new DataFile(dataPath));
        }

        public string BaseAddress { get; private set; }

        public void Start(int port)
        {
            BaseAddress = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            Task.Run(ListenAsync);
        }

        public void Stop()
        {
            if (!_listener.IsListening) return;
            try
            {
                _listener.Stop();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                // A response still being written when the listener stops can fail the stop
                // after the port is already closed.
            }
        }

        /// <summary>
        /// Stopping frees the port; closing the listener after it would open the port again.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        private async Task ListenAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath;
                byte[] body;
                if (path == "/attachment.php" || path.StartsWith("/images/"))
                {
                    response.ContentType = "image/bmp";
                    body = BlankImage.Bytes;
                }
                else
                {
                    var query = HttpUtility.ParseQueryString(request.Url.Query);
                    var form = new NameValueCollection();
                    if (request.HasEntityBody)
                    {
                        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                            form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                    }
                    string text;
                    lock (_api)
                        text = _api.Answer(path, query, form, BaseAddress);
                    if (text == null)
                    {
                        response.StatusCode = 404;
                        text = "Not found";
                    }
                    response.ContentType = "text/html; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(text);
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }
    }
}

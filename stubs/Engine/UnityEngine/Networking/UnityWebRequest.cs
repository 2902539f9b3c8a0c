// Stand-in for the engine (UnityEngine.Networking): UnityWebRequest over HttpClient (file:// URLs read the local file) and DownloadHandler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        // No automatic decompression: the caller sees the raw body and the Content-Encoding header.
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandler() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        // Set for failures of the transfer itself; an HTTP error status is not one (see responseCode).
        public string error { get; private set; }
        public bool isError => error != null;

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public string GetResponseHeader(string name)
        {
            lock (responseHeaders) return responseHeaders.TryGetValue(name, out string v) ? v : null;
        }

        // Starts the transfer; the operation's isDone turns true when it has ended.
        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            Task.Run(Run);
            return operation;
        }

        async Task Run()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    byte[] bytes = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                    if (downloadHandler != null) downloadHandler.data = bytes;
                    responseCode = 200;
                }
                else
                {
                    using HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), uri);
                    // Content headers such as Content-Type are refused by the request's header
                    // collection and dropped without notice here, while the engine sends them.
                    foreach (var h in requestHeaders) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using HttpResponseMessage res = await client.SendAsync(req, cancel.Token);
                    lock (responseHeaders)
                    {
                        foreach (var h in res.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in res.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                    }
                    byte[] body = await res.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (downloadHandler != null) downloadHandler.data = body;
                    responseCode = (long)res.StatusCode;
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested) { error = "Request aborted"; }
            catch (Exception e) { error = e.Message; }
            operation.Complete();
        }

        // Aborts a transfer still running.
        public void Dispose() => cancel.Cancel();
    }
}

// Stand-in plumbing for Unity's web requests: sends one HTTP request with .NET's own HttpClient on a
// background task. The environment variable GAME_SERVER (e.g. http://127.0.0.1:5080) points every
// http(s) request at that server instead, path and query kept. file:// addresses are read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    internal sealed class WebResult
    {
        public byte[] Bytes = new byte[0];
        public string Error;
        public long ResponseCode;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    internal static class WebTransport
    {
        private static HttpClient client;

        private static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    handler.UseProxy = false;
                    client = new HttpClient(handler);
                    // Requests give up after 100 seconds here, whereas a UnityWebRequest's timeout
                    // defaults to 0, which means it waits without limit.
                    client.Timeout = TimeSpan.FromSeconds(100);
                }
                return client;
            }
        }

        /// <summary>The address actually asked: GAME_SERVER's scheme, host and port, the url's path and query.</summary>
        public static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            Uri uri;
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return url;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                return url;
            }
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public static Task<WebResult> Send(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            return Task.Run(() => SendNow(method, url, body, headers));
        }

        private static WebResult SendNow(string method, string url, byte[] body, IDictionary<string, string> headers)
        {
            WebResult result = new WebResult();
            try
            {
                Uri uri;
                if (!Uri.TryCreate(Redirect(url), UriKind.Absolute, out uri))
                {
                    result.Error = "<url> malformed";
                    return result;
                }
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath))
                    {
                        result.Error = "Cannot open file " + uri.LocalPath;
                        return result;
                    }
                    result.Bytes = File.ReadAllBytes(uri.LocalPath);
                    result.ResponseCode = 200;
                    return result;
                }
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri);
                string contentType = null;
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> pair in headers)
                    {
                        if (string.Equals(pair.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = pair.Value;
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }
                    }
                }
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type",
                        contentType ?? "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = Client.SendAsync(request).Result)
                {
                    result.ResponseCode = (long)response.StatusCode;
                    result.Bytes = response.Content.ReadAsByteArrayAsync().Result;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        result.Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        result.Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    if (result.ResponseCode >= 400)
                    {
                        result.Error = result.ResponseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                result.Error = "Cannot connect to destination host (" + inner.Message + ")";
            }
            return result;
        }
    }
}

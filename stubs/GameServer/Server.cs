// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers the game's API (POST forms to the
// paths of the client's APIDefine, JSON envelope {res, msg, server_time, ...data}) and serves its CDN files (GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Start takes a free port by binding a TcpListener to port 0, then runs Loop on a background
    /// thread that takes one request at a time; Stop clears and closes the listener, which ends
    /// Loop. Handle sends a POST to Switches.Apply for the switch path or Api.Call otherwise, and
    /// any other method to the Cdn, each under a lock on State; a missing file gets 404 with res
    /// -3, and an exception a 500 with its message. ParseForm turns '+' into a space before
    /// decoding, and a repeated key keeps its last value.
    /// </summary>
    public class Server
    {
        private HttpListener listener;
        private Thread thread;
        private readonly Cdn cdn;

        public State State { get; private set; }
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        // dataDir: the folder holding the seed files; default the GameServerData folder beside this assembly.
        public Server(string dataDir = null)
        {
            if (dataDir == null)
            {
                // CodeBase: the assembly's own folder even when a test runner shadow-copies it.
                string dir = Path.GetDirectoryName(new Uri(typeof(Server).Assembly.CodeBase).LocalPath);
                dataDir = Path.Combine(dir, "GameServerData");
            }
            State = new State(dataDir);
            cdn = new Cdn(dataDir, State);
        }

        // Starts listening on 127.0.0.1:port; port 0 picks a free one.
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Name = "GameServer";
            thread.Start();
            Console.WriteLine("[server] listening on " + Url);
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            HttpListener l = listener;
            listener = null;
            try
            {
                l.Stop();
                l.Close();
            }
            catch (Exception)
            {
            }
        }

        private void Loop()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[server] error on " + context.Request.Url.AbsolutePath + ": " + e);
                    try
                    {
                        Write(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimStart('/');
            if (request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                JObject answer;
                lock (State)
                {
                    answer = path == Switches.Path ? Switches.Apply(State, ParseForm(body)) : Api.Call(State, path, ParseForm(body));
                }
                Write(context.Response, 200, "application/json; charset=utf-8",
                    Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
                return;
            }
            byte[] file;
            string type;
            lock (State)
            {
                file = cdn.Get(path, out type);
            }
            if (file == null)
            {
                Console.WriteLine("[server] unknown file GET /" + path);
                string envelope = "{\"res\":-3,\"msg\":\"not found: /" + path.Replace("\"", "") + "\"}";
                Write(context.Response, 404, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(envelope));
                return;
            }
            Write(context.Response, 200, type, file);
        }

        private static void Write(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            // One request a connection: Mono's listener can fail a request that comes on a kept-alive connection.
            response.KeepAlive = false;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        // application/x-www-form-urlencoded: a=1&b=x+y%21
        public static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                form[Unescape(key)] = Unescape(value);
            }
            return form;
        }

        private static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}

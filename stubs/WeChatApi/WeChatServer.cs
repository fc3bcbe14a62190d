// Stand-in: replaces the WeChat server API (https://api.weixin.qq.com), which can't be had here.
// A small HTTP service answering only the endpoints the code calls; it keeps the template messages it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WeChatApi
{
    /// <summary>
    /// Endpoints: GET /cgi-bin/token (access token), POST /cgi-bin/message/template/send (template message),
    /// and, for tests and tries, GET /stub/sent (the template messages received, oldest first).
    /// Errors come as WeChat gives them: HTTP 200 with errcode/errmsg.
    /// </summary>
    public sealed class WeChatServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _tokens = new HashSet<string>();

        /// <summary>Template messages received (the JSON bodies).</summary>
        public List<JObject> Sent { get; } = new List<JObject>();

        /// <param name="prefix">e.g. http://127.0.0.1:18199/</param>
        public WeChatServer(string prefix)
        {
            _listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            new WeChatServer(args.Length > 0 ? args[0] : "http://127.0.0.1:18199/").Start();
            Console.WriteLine("WeChat API stand-in: " + (args.Length > 0 ? args[0] : "http://127.0.0.1:18199/"));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts listening on a background thread.</summary>
        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = _listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            object answer;
            lock (Sent)
            {
                switch (request.HttpMethod + " " + request.Url.AbsolutePath)
                {
                    case "GET /cgi-bin/token":
                        answer = Token(request.QueryString["grant_type"], request.QueryString["appid"], request.QueryString["secret"]);
                        break;
                    case "POST /cgi-bin/message/template/send":
                        answer = TemplateSend(request.QueryString["access_token"], new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                        break;
                    case "GET /stub/sent":
                        answer = Sent;
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        answer = Error(-1, "not served by the stand-in: " + request.HttpMethod + " " + request.Url.AbsolutePath);
                        break;
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>A new access token for any non-empty appid and secret.</summary>
        private object Token(string grantType, string appid, string secret)
        {
            if (grantType != "client_credential")
            {
                return Error(40002, "invalid grant_type");
            }
            if (string.IsNullOrEmpty(appid))
            {
                return Error(40013, "invalid appid");
            }
            if (string.IsNullOrEmpty(secret))
            {
                return Error(40125, "invalid appsecret");
            }
            string token = "stub-" + Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            return new { access_token = token, expires_in = 7200 };
        }

        /// <summary>Keeps a template message sent with a token this stand-in gave out, to a non-empty touser.</summary>
        private object TemplateSend(string token, string body)
        {
            if (token == null || !_tokens.Contains(token))
            {
                return Error(40001, "invalid credential, access_token is invalid or not latest");
            }
            JObject message;
            try
            {
                message = JObject.Parse(body);
            }
            catch (JsonException)
            {
                return Error(47001, "data format error");
            }
            if (string.IsNullOrEmpty((string)message["touser"]))
            {
                return Error(40003, "invalid openid");
            }
            if (string.IsNullOrEmpty((string)message["template_id"]))
            {
                return Error(40037, "invalid template_id");
            }
            Sent.Add(message);
            return new { errcode = 0, errmsg = "ok", msgid = Sent.Count };
        }

        private static object Error(int code, string message)
        {
            return new { errcode = code, errmsg = message };
        }
    }
}

// Stand-in: replaces the WeChat server API (https://api.weixin.qq.com), which can't be had here.
// A small HTTP service answering only the endpoints the code calls; it keeps the template messages it was sent.
// Content holding the marker word RISKY is flagged by the content checks (img_sec_check, msg_sec_check).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace WeChatApi
{
    /// <summary>
    /// Endpoints: GET /cgi-bin/token (access token), POST /cgi-bin/message/template/send (template message),
    /// GET /cgi-bin/ticket/getticket (JS-SDK ticket, one per appid), GET /sns/jscode2session (openid and session_key derived from the code),
    /// POST /wxa/img_sec_check and /wxa/msg_sec_check (content checks), POST /wxa/getwxacodeunlimit (a QR code of the scene, JPEG),
    /// POST /cgi-bin/media/upload and GET /cgi-bin/media/get (temporary media: multipart field "media" kept, then given back),
    /// and, for tests and tries, GET /stub/sent (the template messages received, oldest first).
    /// Errors come as WeChat gives them: HTTP 200 with errcode/errmsg.
    /// </summary>
    public sealed class WeChatServer
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>Access tokens given out, with their appid.</summary>
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();

        /// <summary>Content holding this word is flagged as risky.</summary>
        public const string RiskyMarker = "RISKY";

        /// <summary>Temporary media uploaded, by media_id.</summary>
        private readonly Dictionary<string, byte[]> _media = new Dictionary<string, byte[]>();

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
                    case "GET /cgi-bin/ticket/getticket":
                        answer = Ticket(request.QueryString["access_token"]);
                        break;
                    case "GET /sns/jscode2session":
                        answer = Code2Session(request.QueryString["appid"], request.QueryString["secret"], request.QueryString["js_code"]);
                        break;
                    case "POST /wxa/img_sec_check":
                        answer = SecCheck(request.QueryString["access_token"], Encoding.GetEncoding("ISO-8859-1").GetString(ReadBody(request)));
                        break;
                    case "POST /wxa/msg_sec_check":
                        answer = MsgSecCheck(request.QueryString["access_token"], Encoding.UTF8.GetString(ReadBody(request)));
                        break;
                    case "POST /wxa/getwxacodeunlimit":
                        answer = WxaCode(request.QueryString["access_token"], Encoding.UTF8.GetString(ReadBody(request)));
                        break;
                    case "POST /cgi-bin/media/upload":
                        answer = MediaUpload(request.QueryString["access_token"], request.QueryString["type"], request.ContentType, ReadBody(request));
                        break;
                    case "GET /cgi-bin/media/get":
                        answer = MediaGet(request.QueryString["access_token"], request.QueryString["media_id"]);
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
            byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = answer is byte[] ? "image/jpeg" : "application/json; charset=utf-8";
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
            _tokens.Add(token, appid);
            return new { access_token = token, expires_in = 7200 };
        }

        /// <summary>Keeps a template message sent with a token this stand-in gave out, to a non-empty touser.</summary>
        private object TemplateSend(string token, string body)
        {
            if (token == null || !_tokens.ContainsKey(token))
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

        #region Mini-program and JS-SDK endpoints
        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        /// <summary>First bytes of SHA-256 of the text.</summary>
        private static byte[] Hash(string text, int length)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Take(length).ToArray();
            }
        }

        private static object InvalidToken()
        {
            return Error(40001, "invalid credential, access_token is invalid or not latest");
        }

        /// <summary>The JS-SDK ticket of the token's appid (the same for every token of that appid).</summary>
        private object Ticket(string token)
        {
            if (token == null || !_tokens.ContainsKey(token))
            {
                return InvalidToken();
            }
            return new { errcode = 0, errmsg = "ok", ticket = "stub-ticket-" + string.Concat(Hash(_tokens[token], 12).Select(b => b.ToString("x2"))), expires_in = 7200 };
        }

        /// <summary>One user per appid and code: openid, unionid and a 16-byte session_key (Base64) derived from them.</summary>
        private static object Code2Session(string appid, string secret, string code)
        {
            if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(secret))
            {
                return Error(40013, "invalid appid");
            }
            if (string.IsNullOrEmpty(code))
            {
                return Error(40029, "invalid code");
            }
            string user = appid + "|" + code;
            return new
            {
                openid = "o" + Convert.ToBase64String(Hash("openid|" + user, 18)).Replace('+', '-').Replace('/', '_'),
                session_key = Convert.ToBase64String(Hash("session|" + user, 16)),
                unionid = "u" + Convert.ToBase64String(Hash("unionid|" + code, 18)).Replace('+', '-').Replace('/', '_')
            };
        }

        /// <summary>Flags content holding the marker word (image bytes as Latin-1 text).</summary>
        private object SecCheck(string token, string content)
        {
            if (token == null || !_tokens.ContainsKey(token))
            {
                return InvalidToken();
            }
            return content.Contains(RiskyMarker) ? Error(87014, "risky content") : Error(0, "ok");
        }

        /// <summary>Text check: body {"content": "..."}.</summary>
        private object MsgSecCheck(string token, string body)
        {
            try
            {
                return SecCheck(token, (string)JObject.Parse(body)["content"] ?? "");
            }
            catch (JsonException)
            {
                return Error(47001, "data format error");
            }
        }

        /// <summary>Mini-program code: body {"scene": "...", "page": "..."}; answers a JPEG QR code of the scene.</summary>
        private object WxaCode(string token, string body)
        {
            if (token == null || !_tokens.ContainsKey(token))
            {
                return InvalidToken();
            }
            string scene;
            try
            {
                scene = (string)JObject.Parse(body)["scene"];
            }
            catch (JsonException)
            {
                return Error(47001, "data format error");
            }
            if (string.IsNullOrEmpty(scene) || scene.Length > 32)
            {
                return Error(40169, "invalid length for scene");
            }
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(scene, QRCodeGenerator.ECCLevel.M))
            using (Bitmap bitmap = new QRCode(data).GetGraphic(8))
            using (MemoryStream image = new MemoryStream())
            {
                bitmap.Save(image, ImageFormat.Jpeg);
                return image.ToArray();
            }
        }
        #endregion

        #region Temporary media
        /// <summary>Keeps the file of the multipart field "media"; answers its media_id.</summary>
        private object MediaUpload(string token, string type, string contentType, byte[] body)
        {
            if (token == null || !_tokens.ContainsKey(token))
            {
                return InvalidToken();
            }
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string text = latin1.GetString(body);
            int boundary = (contentType ?? "").IndexOf("boundary=");
            int field = text.IndexOf("name=\"media\"");
            int start = field < 0 ? -1 : text.IndexOf("\r\n\r\n", field);
            int end = start < 0 || boundary < 0 ? -1 : text.IndexOf("\r\n--" + contentType.Substring(boundary + 9).Trim('"'), start);
            if (end < 0)
            {
                return Error(41005, "media data missing");
            }
            string id = "media-" + Guid.NewGuid().ToString("N");
            _media.Add(id, body.Skip(start + 4).Take(end - start - 4).ToArray());
            return new { type, media_id = id, created_at = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
        }

        /// <summary>The file of an uploaded media_id.</summary>
        private object MediaGet(string token, string mediaId)
        {
            if (token == null || !_tokens.ContainsKey(token))
            {
                return InvalidToken();
            }
            return mediaId != null && _media.ContainsKey(mediaId) ? (object)_media[mediaId] : Error(40007, "invalid media_id");
        }
        #endregion

        private static object Error(int code, string message)
        {
            return new { errcode = code, errmsg = message };
        }
    }
}

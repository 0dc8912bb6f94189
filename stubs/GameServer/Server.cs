// Stand-in for the game's server: an HttpListener on 127.0.0.1 that takes the client's POSTed JSON
// (an ApiModel's Parameter) and its insect2-token header, keeps each player's state in memory and
// answers with the client's own ApiModel classes, serialized the way Unity's JsonUtility does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GameServer
{
    public partial class Server : IDisposable
    {
        /// <summary>A paid draw or stamina recovery with no undelivered receipt (the client confirms the purchase).</summary>
        public const int ErrorNothingToDeliver = 9005;
        /// <summary>No token or an unknown one (the client shows the message and goes back to Boot).</summary>
        public const int ErrorUnknownUser = 9101;
        /// <summary>A bad parameter, or a request the player's state does not allow (NetworkUtil: an error, not retryable).</summary>
        public const int ErrorBadRequest = 150000;

        public int Port { get; private set; }
        public readonly Seed Seed;
        /// <summary>Registered players by token.</summary>
        public readonly Dictionary<string, PlayerState> Players = new Dictionary<string, PlayerState>();
        /// <summary>Seeded players met on quests (no token).</summary>
        public readonly List<PlayerState> OtherPlayers = new List<PlayerState>();
        /// <summary>Held while a request is handled; take it to read state while the game runs.</summary>
        public readonly object Lock = new object();
        /// <summary>Clock for stamina, daily missions, movie draws and day/night (day is 6:00 to 18:00).</summary>
        public Func<DateTimeOffset> Now = () => DateTimeOffset.Now;
        public Random Random = new Random();
        /// <summary>Gets one line per request when set.</summary>
        public Action<string> Log;

        static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        readonly Dictionary<string, Func<string, string, BaseApiModel>> routes = new Dictionary<string, Func<string, string, BaseApiModel>>();
        HttpListener listener;
        Thread thread;
        string issuedToken;
        int nextUserId = 1001, nextUserInsectId = 1, nextPresentId = 1;

        public Server(int port = 0, string seedPath = null)
        {
            Port = port;
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath ?? FindSeed()));
            foreach (SeedPlayer sp in Seed.otherPlayers)
                OtherPlayers.Add(CreateSeededPlayer(sp));
            AddRoutes();
        }

        static string FindSeed()
        {
            foreach (string dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Server).Assembly.Location) })
            {
                string path = Path.Combine(dir ?? ".", "seed.json");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("seed.json not found next to " + typeof(Server).Assembly.Location);
        }

        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int port = Port != 0 ? Port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (Port != 0 || attempt >= 5) throw;
                    continue;
                }
                Port = port;
                listener = l;
                break;
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            thread.Join(2000);
            listener = null;
        }

        public PlayerState FindByToken(string token)
        {
            lock (Lock)
            {
                PlayerState p;
                return token != null && Players.TryGetValue(token, out p) ? p : null;
            }
        }

        public PlayerState FindById(int userId)
        {
            lock (Lock)
            {
                foreach (PlayerState p in Players.Values)
                    if (p.User.id == userId) return p;
                foreach (PlayerState p in OtherPlayers)
                    if (p.User.id == userId) return p;
                return null;
            }
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    if (Log != null) Log(e.ToString());
                    try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string url = ctx.Request.Url.AbsolutePath.TrimStart('/');
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string token = ctx.Request.Headers[NetworkDef.TOKENKEY];
            BaseApiModel reply;
            string newToken;
            byte[] bytes;
            int status = 200;
            lock (Lock)
            {
                issuedToken = null;
                Func<string, string, BaseApiModel> route;
                if (routes.TryGetValue(url, out route))
                {
                    reply = route(token, body);
                }
                else
                {
                    status = 404;
                    reply = Fail(new BaseApiModel(), ErrorBadRequest, "不明なAPIです: " + url);
                }
                newToken = issuedToken;
                // Serialized under the lock: the reply holds the player's live state objects.
                bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply, Json));
            }
            if (Log != null) Log(ctx.Request.HttpMethod + " /" + url + " -> " + reply.error.errorCode);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            if (newToken != null) ctx.Response.Headers[NetworkDef.TOKENKEY] = newToken;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Routes the ApiModel's own url to a handler that gets the player (by token) and the parsed
        /// Parameter; an ApiError thrown by the handler becomes the model's error.
        /// </summary>
        void On<TModel, TParam>(Func<PlayerState, TParam, TModel> handler, bool needsPlayer = true)
            where TModel : BaseApiModel, new() where TParam : class, new()
        {
            string url = (string)typeof(TModel).GetField("url").GetValue(new TModel());
            routes[url] = (token, body) =>
            {
                PlayerState p = null;
                if (needsPlayer && (string.IsNullOrEmpty(token) || !Players.TryGetValue(token, out p)))
                    return Fail(new TModel(), ErrorUnknownUser, "ユーザー情報が見つかりません。\nタイトルに戻ります。");
                TParam param;
                try
                {
                    param = JsonConvert.DeserializeObject<TParam>(string.IsNullOrWhiteSpace(body) ? "{}" : body, Json) ?? new TParam();
                }
                catch (JsonException)
                {
                    return Fail(new TModel(), ErrorBadRequest, "リクエストの形式が正しくありません。");
                }
                try
                {
                    return handler(p, param);
                }
                catch (ApiError e)
                {
                    return Fail(new TModel(), e.Code, e.Message);
                }
            };
        }

        static T Fail<T>(T model, int code, string message) where T : BaseApiModel
        {
            model.error.errorCode = code;
            model.error.errorString = message;
            return model;
        }

        /// <summary>Thrown by a handler to answer with an error code and message.</summary>
        public class ApiError : Exception
        {
            public readonly int Code;
            public ApiError(int code, string message) : base(message) { Code = code; }
        }

        static void Check(bool ok, string message)
        {
            if (!ok) throw new ApiError(ErrorBadRequest, message);
        }

        /// <summary>Deep copy through the same JSON rules, for "before" models.</summary>
        static T Copy<T>(T model)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(model, Json), Json);
        }

        /// <summary>Unity's JsonUtility rules: public fields and [SerializeField] fields, not [NonSerialized], no properties.</summary>
        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Base class fields first, as Unity writes them (error before content).
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    int at = 0;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField), true)))
                            list.Insert(at++, f);
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    public static class Program
    {
        /// <summary>GameServer [port (default 8080)] [-v: log each request]; runs until killed.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var server = new Server(port);
            if (Array.IndexOf(args, "-v") >= 0) server.Log = Console.WriteLine;
            server.Start();
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + server.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

// Stand-in for the campus Web API: the host (Kestrel on 127.0.0.1), routing and the request/answer plumbing.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    public static class WebApiHost
    {
        /// <summary>Starts a WebApi with a fresh store from seed.json; port 0 picks a free port.</summary>
        public static async Task<WebApiServer> StartAsync(string url = "http://127.0.0.1:0")
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            // The process that hosts it keeps its own Ctrl+C and SIGTERM.
            builder.Services.AddSingleton<IHostLifetime, NoLifetime>();
            var app = builder.Build();
            var server = new WebApiServer(app, new Store(Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location), "seed.json")));
            app.Map("/cv/API/{controller}/{action}", server.HandleApi);
            app.MapGet("/CV/{**path}", server.HandleFile);
            await app.StartAsync();
            server.BaseAddress = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
            return server;
        }

        public static async Task Main(string[] args)
        {
            var i = Array.IndexOf(args, "--urls");
            await using var server = await StartAsync(i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080");
            server.LogLine += Console.WriteLine;
            Console.WriteLine("WebApi stand-in listening on " + server.BaseAddress + " (Ctrl+C stops it)");
            var stop = new TaskCompletionSource();
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.TrySetResult(); });
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.TrySetResult(); });
            await stop.Task;
        }

        sealed class NoLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }

    public sealed class WebApiServer : IAsyncDisposable
    {
        static readonly JsonSerializerSettings Json = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified };
        readonly WebApplication app;
        readonly Dictionary<string, (bool Logged, Func<Call, object> Handler)> routes = new Dictionary<string, (bool, Func<Call, object>)>(StringComparer.OrdinalIgnoreCase);

        public string BaseAddress { get; internal set; }
        public Store Store { get; }
        /// <summary>What the server writes to its log (the mails it sends), in order.</summary>
        public List<string> Log { get; } = new List<string>();
        public event Action<string> LogLine;

        internal WebApiServer(WebApplication app, Store store)
        {
            this.app = app;
            Store = store;
            Endpoints.MapLogin(this);
            Endpoints.MapClassrooms(this);
            Endpoints.MapGrades(this);
            Endpoints.MapPayments(this);
            Endpoints.MapMail(this);
            Endpoints.MapAdmin(this);
        }

        internal void Map(string verb, string route, Func<Call, object> handler, bool logged = true)
        {
            routes[verb + " " + route] = (logged, handler);
        }

        internal void WriteLog(string line)
        {
            lock (Log)
            {
                Log.Add(line);
            }
            LogLine?.Invoke(line);
        }

        internal async Task HandleApi(HttpContext http)
        {
            var route = http.Request.Method + " " + http.Request.RouteValues["controller"] + "/" + http.Request.RouteValues["action"];
            if (!routes.TryGetValue(route, out var entry))
            {
                http.Response.StatusCode = 404;
                return;
            }
            var call = new Call { Server = this, Db = Store, Http = http, Req = await ReadRequest(http.Request) };
            object answer;
            lock (Store.Lock)
            {
                if (entry.Logged && !call.OpenSession())
                {
                    answer = new { Error = "TOKEN", ErrorType = 6, TokenExpired = true };
                }
                else
                {
                    answer = entry.Handler(call);
                }
            }
            http.Response.ContentType = "application/json; charset=utf-8";
            await http.Response.WriteAsync(JsonConvert.SerializeObject(answer, Json));
        }

        internal IResult HandleFile(string path)
        {
            lock (Store.Lock)
            {
                return Store.Files.TryGetValue(("/CV/" + path).ToLowerInvariant(), out var file) ? Results.Bytes(file.Content, file.ContentType) : Results.NotFound();
            }
        }

        /// <summary>
        /// The request as one JObject: the query string (GET), the JSON body (POST, PUT) or the form
        /// fields of a multipart post, whose "Correo" field holds JSON and whose "file" part is kept
        /// as "_file" (name, bytes).
        /// </summary>
        static async Task<JObject> ReadRequest(HttpRequest request)
        {
            var req = new JObject();
            foreach (var q in request.Query)
            {
                req[q.Key] = q.Value.ToString();
            }
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                foreach (var f in form)
                {
                    req[f.Key] = f.Key == "Correo" ? JToken.Parse(f.Value.ToString()) : f.Value.ToString();
                }
                var file = form.Files.GetFile("file");
                if (file != null)
                {
                    using var ms = new MemoryStream();
                    await file.CopyToAsync(ms);
                    req["_file"] = new JObject { ["Name"] = Path.GetFileName(file.FileName), ["Bytes"] = ms.ToArray() };
                }
            }
            else if (request.ContentLength != 0 && request.Method != "GET")
            {
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(body) && JToken.Parse(body) is JObject json)
                {
                    req.Merge(json);
                }
            }
            return req;
        }

        public async Task StopAsync()
        {
            await app.StopAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await app.DisposeAsync();
        }
    }

    /// <summary>One API call: its request fields, the caller's session and user, and the store.</summary>
    internal sealed class Call
    {
        public WebApiServer Server;
        public Store Db;
        public HttpContext Http;
        public JObject Req;
        public JObject Session;
        public JObject User;

        internal bool OpenSession()
        {
            var token = Str("AToken");
            Session = Db.Rows("sesiones").FirstOrDefault(s => token != null && (string)s["AToken"] == token && s["Fin"].Type == JTokenType.Null && (DateTime)s["ATExpire"] > DateTime.Now);
            User = Session == null ? null : Db.Find("usuarios", "idusuario", (int)Session["IdUsuario"]);
            return User != null;
        }

        JToken Get(string name)
        {
            return Req.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        public int Int(string name)
        {
            var v = Get(name);
            return v == null || v.Type == JTokenType.Null || (string)v == "" ? 0 : (int)Convert.ToDouble((string)v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public string Str(string name)
        {
            var v = Get(name);
            return v == null || v.Type == JTokenType.Null ? null : (string)v;
        }

        public bool Bool(string name)
        {
            var v = Str(name);
            return v != null && bool.Parse(v);
        }

        public JObject Obj(string name)
        {
            return Get(name) as JObject;
        }

        public JArray Arr(string name)
        {
            return Get(name) as JArray ?? new JArray();
        }

        public int IdUsuario => (int)User["idusuario"];
        public int Tipo => (int)User["idtipousuario"];
        public int IdAula => Int("IdAulaActiva");
        public int IdIdioma => Int("IdIdioma");

        /// <summary>An absolute address on this server.</summary>
        public string Url(string path)
        {
            return Http.Request.Scheme + "://" + Http.Request.Host + path;
        }
    }
}

namespace SysaDex.WebApi
{
    /// <summary>The endpoints, one file per area; here the helpers they share.</summary>
    internal static partial class Endpoints
    {
        static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>A copy of the named fields of a row.</summary>
        static JObject Pick(JObject row, params string[] fields)
        {
            var o = new JObject();
            foreach (var f in fields)
            {
                o[f] = row[f]?.DeepClone();
            }
            return o;
        }

        static JArray List(Store db, string table)
        {
            return new JArray(db.Rows(table).Select(r => Pick(r, "Id", "Nombre")));
        }

        static string NombreDe(Store db, string table, int? id)
        {
            return (string)db.Rows(table).FirstOrDefault(r => (int)r["Id"] == id)?["Nombre"];
        }

        static string NombreUsuario(JObject u)
        {
            return u == null ? "" : u["nombre"] + " " + u["apellido"];
        }

        static string ApellidoNombre(JObject u)
        {
            return u["apellido"] + ", " + u["nombre"];
        }

        static JObject Usuario(Store db, int id)
        {
            return db.Find("usuarios", "idusuario", id);
        }

        /// <summary>The address of the user's photo, or null.</summary>
        static string FotoUrl(Call c, JObject u)
        {
            var foto = c.Db.Find("archivos", "IdArchivo", (int?)u["idarchivo_foto"] ?? 0);
            return foto == null ? null : c.Url((string)foto["Url"]);
        }

        /// <summary>The address a docs path is served at (the app rewrites the same way).</summary>
        static string DocUrl(Call c, string path)
        {
            return path == null ? null : c.Url(path.Replace(Store.DocsFolder, "").Replace('\\', '/'));
        }

        static JObject Aula(Store db, int idAula)
        {
            return db.Find("aulas", "IdAula", idAula);
        }

        static JObject Curso(Store db, JObject aula)
        {
            return aula == null ? null : db.Find("cursos", "IdCurso", (int)aula["IdCurso"]);
        }

        /// <summary>The caller's student-classroom link in the active classroom.</summary>
        static JObject AlumnoAula(Call c)
        {
            return c.Db.Rows("alumnoaula").FirstOrDefault(a => (int)a["IdUsuario"] == c.IdUsuario && (int)a["IdAula"] == c.IdAula);
        }

        /// <summary>The classrooms a user works in: a student's links, a teacher's classes, all for the departments.</summary>
        static IEnumerable<JObject> AulasDe(Store db, JObject u)
        {
            var id = (int)u["idusuario"];
            switch ((int)u["idtipousuario"])
            {
                case 5:
                case 6:
                    return db.Rows("alumnoaula").Where(a => (int)a["IdUsuario"] == id).Select(a => Aula(db, (int)a["IdAula"]));
                case 4:
                    return db.Rows("aulas").Where(a => a["Profesores"].Values<int>().Contains(id));
                default:
                    return db.Rows("aulas");
            }
        }

        static IEnumerable<JObject> AlumnosDeAula(Store db, int idAula)
        {
            return db.Rows("alumnoaula").Where(a => (int)a["IdAula"] == idAula);
        }

        /// <summary>A grade as the app shows it: "7.5 Aprobado".</summary>
        static string NotaTexto(double nota, double minima)
        {
            return nota.ToString("0.##", Inv) + (nota >= minima ? " Aprobado" : " Desaprobado");
        }

        static JObject Error(string field, string message)
        {
            return new JObject { ["Key"] = field, ["Value"] = message };
        }
    }
}

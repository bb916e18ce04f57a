// Stand-in for the campus Web API: login, sessions, devices, users, sign-up and the mails the server sends.
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        /// <summary>The fields of the app's USUARIO.</summary>
        static readonly string[] UsuarioFields = { "idusuario", "nick", "nombre", "domicilio", "apellido", "localidad", "codigopostal", "email", "numerodocumento", "fechanacimiento", "sexo", "idtipousuario", "idestadocivil", "idpais_nacionalidad", "idprovincia", "idtipodocumento", "idpais_residencia", "telefonoprincipal", "telefonosecundario", "clave", "idarchivo_foto", "MensajesporMail", "CodigoRepresentante", "FechaAlta", "eliminado" };

        internal static void MapLogin(WebApiServer api)
        {
            api.Map("POST", "Login/DoLogin", c =>
            {
                var nick = c.Str("NickoEmail") ?? "";
                var u = c.Db.Rows("usuarios").FirstOrDefault(x => !(bool)x["eliminado"] && (string)x["clave"] == c.Str("Password")
                    && (string.Equals((string)x["nick"], nick, StringComparison.OrdinalIgnoreCase) || string.Equals((string)x["email"], nick, StringComparison.OrdinalIgnoreCase)));
                if (u == null)
                {
                    return new { Id = 0 };
                }
                var sesion = c.Db.Insert("sesiones", "IdSesion", new JObject
                {
                    ["IdUsuario"] = u["idusuario"], ["AToken"] = Guid.NewGuid().ToString("N"), ["IdDevice"] = c.Int("IdDevice"),
                    ["Inicio"] = DateTime.Now, ["ATExpire"] = DateTime.Now.AddHours(12), ["Fin"] = null,
                    ["IdIdioma"] = c.IdIdioma
                });
                return new
                {
                    Id = (int)u["idusuario"], Nombre = (string)u["nombre"], Apellido = (string)u["apellido"], Tipo = (int)u["idtipousuario"],
                    AToken = (string)sesion["AToken"], ATExpire = (DateTime)sesion["ATExpire"], Activado = (bool)u["activado"], IdSesion = (int)sesion["IdSesion"],
                    UrlFoto = FotoUrl(c, u), IdPaisResidencia = (int?)u["idpais_residencia"] ?? 0
                };
            }, logged: false);

            api.Map("GET", "Login/CloseSession", c =>
            {
                c.Session["Fin"] = DateTime.Now;
                return new { Closed = true };
            });

            api.Map("GET", "Device/GetDeviceId", c =>
            {
                var device = c.Db.Rows("dispositivos").FirstOrDefault(d => (string)d["UniqueId"] == c.Str("UniqueId"))
                    ?? c.Db.Insert("dispositivos", "IdDevice", Pick(c.Req, "Device", "DeviceName", "DeviceType", "Manufacturer", "Version", "Platform", "Idiom", "UniqueId"));
                return new { IdDevice = (int)device["IdDevice"] };
            }, logged: false);

            api.Map("GET", "StudentTables/GetStudentTables", c => new
            {
                Paises = List(c.Db, "paises"), Provincias = List(c.Db, "provincias"), TiposDocumento = List(c.Db, "tiposDocumento"), EstadosCivil = List(c.Db, "estadosCivil")
            }, logged: false);

            // Answers in the order asked: Value true when another user already has that value.
            api.Map("POST", "UserExist/UserExist", c => new
            {
                KeyBool = c.Arr("KeyValues").Select(kv => new
                {
                    Key = (string)kv["Key"],
                    Value = c.Db.Rows("usuarios").Any(u => (int)u["idusuario"] != c.Int("Id") && string.Equals((string)u[(string)kv["Key"]], (string)kv["Value"], StringComparison.OrdinalIgnoreCase))
                })
            }, logged: false);

            api.Map("POST", "Student/AddStudent", c =>
            {
                var u = new JObject();
                CopyUsuario(c.Obj("Usuario"), u);
                u["idtipousuario"] = c.Obj("Usuario")["idtipousuario"];
                u["FechaAlta"] = DateTime.Now;
                u["eliminado"] = false;
                u["idarchivo_foto"] = null;
                u["activado"] = (bool?)c.Obj("Alumno")?["activado"] ?? false;
                u["claveactivacion"] = (int?)c.Obj("Alumno")?["claveactivacion"] ?? 0;
                c.Db.Insert("usuarios", "idusuario", u);
                return new { IdUsuario = (int)u["idusuario"], Saved = true };
            }, logged: false);

            // Activation: the app sends the code it mailed times 100.
            api.Map("PUT", "Student/UpdStudent", c =>
            {
                var u = Usuario(c.Db, (int?)c.Obj("Usuario")?["idusuario"] ?? 0);
                var alumno = c.Obj("Alumno");
                if (u == null || alumno == null || ((bool)alumno["activado"] && (int)alumno["claveactivacion"] != (int)u["claveactivacion"] * 100))
                {
                    return new { IdUsuario = 0, Saved = false };
                }
                CopyUsuario(c.Obj("Usuario"), u);
                u["activado"] = (bool)alumno["activado"];
                return new { IdUsuario = (int)u["idusuario"], Saved = true };
            }, logged: false);

            api.Map("GET", "User/GetUser", c => new { CompleteOK = true, Usuario = Pick(c.User, UsuarioFields) });

            api.Map("PUT", "User/UpdUser", c =>
            {
                CopyUsuario(c.Obj("Usuario"), c.User);
                return new { CompleteOK = true, Usuario = Pick(c.User, UsuarioFields) };
            });

            // Multipart: the request's fields and the photo as part "file"; the photo becomes the user's.
            api.Map("POST", "Image/UploadFoto", c =>
            {
                var u = Usuario(c.Db, c.Int("IdUsuario"));
                if (u == null || c.Req["_file"] == null)
                {
                    return new { CompleteOK = false, Error = "SIN_ARCHIVO" };
                }
                var foto = c.Db.Insert("archivos", "IdArchivo", new JObject { ["IdUsuario"] = u["idusuario"], ["Nombre"] = c.Req["_file"]["Name"] });
                foto["Url"] = "/CV/upload/fotos/" + u["idusuario"] + "_" + foto["IdArchivo"] + Path.GetExtension((string)foto["Nombre"]);
                c.Db.AddFile((string)foto["Url"], (byte[])c.Req["_file"]["Bytes"], Store.ContentType((string)foto["Nombre"]));
                u["idarchivo_foto"] = foto["IdArchivo"];
                return new { CompleteOK = true, Url = c.Url((string)foto["Url"]), IdArchivoFoto = (int)foto["IdArchivo"] };
            }, logged: false);

            api.Map("POST", "ForgotMyPass/ForgotMyPass", c =>
            {
                var nick = (string)c.Arr("KeyValues").FirstOrDefault(kv => (string)kv["Key"] == "nickoemail")?["Value"] ?? "";
                var u = c.Db.Rows("usuarios").FirstOrDefault(x => !(bool)x["eliminado"] && (string.Equals((string)x["nick"], nick, StringComparison.OrdinalIgnoreCase) || string.Equals((string)x["email"], nick, StringComparison.OrdinalIgnoreCase)));
                if (u == null)
                {
                    return new { CompleteOK = false, Error = "NO_ENCONTRADO" };
                }
                SendMail(c, (string)u["email"], "Campus Virtual - Recupero de contraseña", "Hola " + u["nombre"] + ", sus datos de ingreso son: usuario " + u["nick"] + ", contraseña " + u["clave"] + ".");
                return new { CompleteOK = true };
            }, logged: false);

            api.Map("GET", "EMail/SendMailFromServer", c =>
            {
                SendMail(c, c.Str("Destinatarios"), c.Str("Titulo"), c.Str("Mensaje"));
                return new { CompleteOK = true };
            }, logged: false);

            api.Map("GET", "Menu/GetMenu", c => new { MenuItems = c.Db.Data["menus"][c.Tipo.ToString()] ?? new JArray() });

            api.Map("GET", "Aulas/GetAulasActivas", c =>
            {
                var aulas = AulasDe(c.Db, c.User).OrderBy(a => (int)a["IdAula"]).Select(a =>
                {
                    var link = c.Db.Rows("alumnoaula").FirstOrDefault(x => (int)x["IdUsuario"] == c.IdUsuario && (int)x["IdAula"] == (int)a["IdAula"]);
                    return new
                    {
                        IdAula = (int)a["IdAula"], IdAlumnoAula = (int?)link?["IdAlumnoAula"] ?? 0, Habilitado = (bool?)link?["Habilitado"] ?? true,
                        Nombre = (string)a["Nombre"], fechainicio = (DateTime)a["fechainicio"], fechafinalizacion = (DateTime)a["fechafinalizacion"]
                    };
                }).ToList();
                // A user without classroom who has pre-enrolled is waiting for one.
                return new { AulasActivas = aulas, EsperandoAula = aulas.Count == 0 && c.Db.Rows("preinscripciones").Any(p => (int)p["IdUsuario"] == c.IdUsuario) };
            });
        }

        /// <summary>Copies the USUARIO fields a form sends; an empty password keeps the old one.</summary>
        static void CopyUsuario(JObject from, JObject to)
        {
            foreach (var f in UsuarioFields.Except(new[] { "idusuario", "idtipousuario", "FechaAlta", "eliminado" }))
            {
                if (from?[f] != null && !(f == "clave" && string.IsNullOrEmpty((string)from[f])))
                {
                    to[f] = from[f].DeepClone();
                }
            }
        }

        /// <summary>The server "sends" a mail: one log line, and a row in mailsEnviados.</summary>
        static void SendMail(Call c, string to, string subject, string body)
        {
            c.Db.Insert("mailsEnviados", "Id", new JObject { ["Para"] = to, ["Asunto"] = subject, ["Cuerpo"] = body, ["Fecha"] = DateTime.Now });
            c.Server.WriteLog("MAIL to=" + to + " subject=" + subject + " body=" + body);
        }
    }
}

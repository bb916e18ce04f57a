// Stand-in for the campus Web API: internal mail (inbox, one mail, read marks, recipients, sending with an attachment).
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        static readonly string[] TiposUsuario = { "", "Administrador", "Depto. Académico", "Depto. Administrativo", "Profesor", "Alumno", "Invitado" };

        internal static void MapMail(WebApiServer api)
        {
            // FiltroId: 1 received, 2 unread, 3 sent, 4 task deliveries received, 5 one received, 6 one sent (IdMsgCorreo).
            api.Map("POST", "EMail/GetEMails", c =>
            {
                var filtro = c.Int("FiltroId");
                var texto = c.Str("TextoABuscar");
                var lista = (filtro == 3 || filtro == 6 ? Enviados(c) : Recibidos(c))
                    .Where(m => filtro != 2 || !Leido(m, c.IdUsuario))
                    .Where(m => filtro != 4 || (int)m["IdEvento"] > 0)
                    .Where(m => string.IsNullOrWhiteSpace(texto) || new[] { (string)m["Asunto"], (string)m["Contenido"], NombreUsuario(Usuario(c.Db, (int)m["IdUsuarioRemitente"])) }
                        .Any(s => s != null && s.Contains(texto, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(m => (DateTime)m["FechaHoraCreacion"]).ToList();
                if (filtro < 5)
                {
                    return new { CompleteOK = true, Correos = lista.Take(c.Int("CantFilas") > 0 ? c.Int("CantFilas") : lista.Count).Select(m => Correo(c, m)) };
                }
                var i = lista.FindIndex(m => (int)m["IdMsgCorreo"] == c.Int("IdMsgCorreo"));
                if (i < 0)
                {
                    return (object)new { CompleteOK = false, Error = "NO_ENCONTRADO" };
                }
                var uno = Correo(c, lista[i]);
                uno["IdMsgCorreoAnt"] = i > 0 ? lista[i - 1]["IdMsgCorreo"] : null;
                uno["IdMsgCorreoProx"] = i < lista.Count - 1 ? lista[i + 1]["IdMsgCorreo"] : null;
                return new { CompleteOK = true, UnCorreo = uno };
            });

            // Ids are those of the mails (IdMsgCorreo) or of the caller's copies (IdMsgCorreodest).
            api.Map("POST", "EMail2/SetEMailReaded", c =>
            {
                var ids = c.Arr("IdMsgsCorreo").Select(x => (int)x).ToList();
                foreach (var m in Recibidos(c))
                {
                    var copia = m["Destinatarios"].First(d => (int)d["IdUsuario"] == c.IdUsuario);
                    if (ids.Contains((int)m["IdMsgCorreo"]) || ids.Contains((int)copia["IdMsgCorreodest"]))
                    {
                        copia["Leido"] = c.Bool("Readed");
                    }
                }
                return new { CompleteOK = true };
            });

            // Whom the caller may write to (people of the caller's classrooms and the departments) and the classroom's tasks.
            api.Map("GET", "EMailTables/GetEMailTables", c =>
            {
                var aulas = AulasDe(c.Db, c.User).Select(a => (int)a["IdAula"]).ToList();
                var ids = c.Db.Rows("alumnoaula").Where(a => aulas.Contains((int)a["IdAula"])).Select(a => (int)a["IdUsuario"])
                    .Concat(c.Db.Rows("aulas").Where(a => aulas.Contains((int)a["IdAula"])).SelectMany(a => a["Profesores"].Values<int>())).ToList();
                return new
                {
                    CompleteOK = true,
                    Destinatarios = c.Db.Rows("usuarios").Where(u => (int)u["idusuario"] != c.IdUsuario && (bool)u["activado"] && !(bool)u["eliminado"]
                            && (ids.Contains((int)u["idusuario"]) || (int)u["idtipousuario"] == 2 || (int)u["idtipousuario"] == 3 || (c.Tipo <= 3 && (int)u["idtipousuario"] != 6)))
                        .OrderBy(u => (string)u["apellido"]).Select(u => Destinatario(c, u)),
                    Tareas = Eventos(c).Where(e => (bool)e["Tarea"]).Select(e => new { IdEvento = (int)e["IdEvento"], Nombre = (string)e["Nombre"] })
                };
            });

            // Multipart: the request's fields, "Correo" as JSON and the attachment as part "file".
            api.Map("POST", "EMail/SendInternalMail", c =>
            {
                var correo = c.Obj("Correo") ?? new JObject();
                var para = (correo["DestinatariosIds"] as JArray ?? new JArray()).Select(x => (int)x)
                    .Concat((correo["Destinatarios"] as JArray ?? new JArray()).Select(d => (int)d["IdUsuario"])).ToList();
                if ((bool?)correo["TodosLosAlumnos"] == true)
                {
                    para.AddRange(AlumnosDeAula(c.Db, c.IdAula).Select(a => (int)a["IdUsuario"]));
                }
                if ((bool?)correo["TodosLosProfesores"] == true)
                {
                    para.AddRange(Aula(c.Db, c.IdAula)?["Profesores"].Values<int>() ?? Enumerable.Empty<int>());
                }
                if ((bool?)correo["TodosLosDepartamentos"] == true)
                {
                    para.AddRange(c.Db.Rows("usuarios").Where(u => (int)u["idtipousuario"] == 2 || (int)u["idtipousuario"] == 3).Select(u => (int)u["idusuario"]));
                }
                para = para.Distinct().Where(id => Usuario(c.Db, id) != null).ToList();
                if (para.Count == 0)
                {
                    return new { CompleteOK = false, Error = "SIN_DESTINATARIOS", IdMsgCorreo = 0 };
                }
                if (string.IsNullOrWhiteSpace((string)correo["Asunto"]))
                {
                    return new { CompleteOK = false, Error = "SIN_ASUNTO", IdMsgCorreo = 0 };
                }
                var m = c.Db.Insert("correos", "IdMsgCorreo", new JObject
                {
                    ["IdUsuarioRemitente"] = c.IdUsuario, ["Asunto"] = correo["Asunto"], ["FechaHoraCreacion"] = DateTime.Now, ["Contenido"] = correo["Contenido"],
                    ["IdEvento"] = (int?)correo["IdEvento"] ?? 0, ["NombreArchivo"] = null, ["Path"] = null
                });
                m["Destinatarios"] = new JArray(para.Select((id, k) => new JObject { ["IdMsgCorreodest"] = (int)m["IdMsgCorreo"] * 100 + k, ["IdUsuario"] = id, ["Leido"] = false }));
                if (c.Req["_file"] != null)
                {
                    m["NombreArchivo"] = c.Req["_file"]["Name"];
                    m["Path"] = Store.DocsFolder + @"\CV\upload\correo\" + m["IdMsgCorreo"] + @"\" + m["NombreArchivo"];
                    c.Db.AddFile("/CV/upload/correo/" + m["IdMsgCorreo"] + "/" + m["NombreArchivo"], (byte[])c.Req["_file"]["Bytes"], Store.ContentType((string)m["NombreArchivo"]));
                }
                return new { CompleteOK = true, Error = (string)null, IdMsgCorreo = (int)m["IdMsgCorreo"] };
            });
        }

        static IEnumerable<JObject> Recibidos(Call c)
        {
            return c.Db.Rows("correos").Where(m => m["Destinatarios"].Any(d => (int)d["IdUsuario"] == c.IdUsuario));
        }

        static IEnumerable<JObject> Enviados(Call c)
        {
            return c.Db.Rows("correos").Where(m => (int)m["IdUsuarioRemitente"] == c.IdUsuario);
        }

        static bool Leido(JObject m, int idUsuario)
        {
            return (bool)m["Destinatarios"].First(d => (int)d["IdUsuario"] == idUsuario)["Leido"];
        }

        /// <summary>A mail as CorreoResult, as the caller sees it.</summary>
        static JObject Correo(Call c, JObject m)
        {
            var destinatarios = m["Destinatarios"].Select(d => Usuario(c.Db, (int)d["IdUsuario"])).ToList();
            return new JObject
            {
                ["IdMsgCorreo"] = m["IdMsgCorreo"],
                ["IdMsgCorreodest"] = (int?)m["Destinatarios"].FirstOrDefault(d => (int)d["IdUsuario"] == c.IdUsuario)?["IdMsgCorreodest"] ?? 0,
                ["Asunto"] = m["Asunto"], ["FechaHoraCreacion"] = m["FechaHoraCreacion"], ["IdUsuarioRemitente"] = m["IdUsuarioRemitente"],
                ["De"] = NombreUsuario(Usuario(c.Db, (int)m["IdUsuarioRemitente"])),
                ["Tarea"] = (int)m["IdEvento"] > 0 ? c.Db.Find("eventos", "IdEvento", (int)m["IdEvento"])?["Nombre"] : null, ["IdEvento"] = m["IdEvento"],
                ["NombreArchivo"] = m["NombreArchivo"], ["UrlArchivo"] = DocUrl(c, (string)m["Path"]), ["Contenido"] = m["Contenido"],
                ["DestinatariosIds"] = new JArray(destinatarios.Select(u => u["idusuario"])),
                ["Destinatarios"] = JArray.FromObject(destinatarios.Select(u => Destinatario(c, u)))
            };
        }

        static object Destinatario(Call c, JObject u)
        {
            return new { IdUsuario = (int)u["idusuario"], Nombre = NombreUsuario(u), TipoUsuario = TiposUsuario[(int)u["idtipousuario"]], UrlFoto = FotoUrl(c, u) };
        }
    }
}

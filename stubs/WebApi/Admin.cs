// Stand-in for the campus Web API: the teachers' and departments' screens (students of a classroom,
// statistics, courses, presential hours).
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        internal static void MapAdmin(WebApiServer api)
        {
            api.Map("GET", "ClassRoomsAdmin/GetMisAlumnos", c => new
            {
                ListaAlumnos = AlumnosDeAula(c.Db, c.IdAula).Select(a => new
                {
                    IdAlumnoAula = (int)a["IdAlumnoAula"], NombreCompleto = ApellidoNombre(Usuario(c.Db, (int)a["IdUsuario"])), FechaInscripcion = (DateTime?)a["fechainscripcion"]
                }).OrderBy(a => a.NombreCompleto)
            });

            // Per student of the classroom: sessions, billboard posts, mails sent, grades and task grades.
            api.Map("POST", "ClassRoomsAdmin/GetEstadisticasAlumnos", c => new
            {
                EstadisticasAlumnos = AlumnosDeAula(c.Db, c.IdAula).Select(a =>
                {
                    var id = (int)a["IdUsuario"];
                    var notas = c.Db.Rows("notas").Where(n => (int)n["IdAlumnoAula"] == (int)a["IdAlumnoAula"] && !(bool)n["Anulada"]).ToList();
                    return new
                    {
                        Alumnos = ApellidoNombre(Usuario(c.Db, id)),
                        Sesion = c.Db.Rows("sesiones").Count(s => (int)s["IdUsuario"] == id),
                        Foros = c.Db.Rows("foros").Count(f => (int)f["IdUsuarioCreador"] == id && (int)f["IdAula"] == c.IdAula),
                        Correos = c.Db.Rows("correos").Count(m => (int)m["IdUsuarioRemitente"] == id),
                        Notas = notas.Count,
                        NotasTps = notas.Count(n => (int?)n["IdTipoNota"] == 2)
                    };
                }).OrderBy(s => s.Alumnos)
            });

            api.Map("POST", "Curse/GetMisCursos", c => new
            {
                ListaCursos = AulasDe(c.Db, c.User).Select(a => Curso(c.Db, a)).Distinct().Select(x => Pick(x, "IdCurso", "Nombre", "FechaInscrDesde", "FechaInscrHasta"))
            });

            api.Map("PUT", "Curse/GetCursoMasDatos", c =>
            {
                var x = c.Db.Find("cursos", "IdCurso", c.Int("IdCurso"));
                if (x == null)
                {
                    return new { ErrorType = 4, Error = "NO_ENCONTRADO" };
                }
                var curso = Pick(x, "Nombre", "MaxAlumnos", "MinPorAula", "MaxPorAula", "FechaInscrDesde", "FechaInscrHasta", "Idioma", "NotaMinAprobacion", "OrdenDeCurso",
                    "CantidadHorasPresencialesExigidas", "CantidadHorasPresencialesSugeridas", "Descripcion", "Editable");
                curso["CursoRelacionadoNombre"] = c.Db.Find("cursos", "IdCurso", (int?)x["IdCursoRelacionado"] ?? 0)?["Nombre"];
                curso["NombreCarrera"] = NombreDe(c.Db, "carreras", (int)x["IdCarrera"]);
                return (object)new { Curso = curso };
            });

            // (-1, 0): the classroom's students with their hours; (-1, X): student X's certificates;
            // (id or 0, X): one certificate or a blank new one.
            api.Map("GET", "PresentialHours/GetHorasPresenciales", c =>
            {
                var idHora = c.Int("IdHoraPresencial");
                var aa = c.Db.Find("alumnoaula", "IdAlumnoAula", c.Int("IdAlumnoAula"));
                var curso = Curso(c.Db, Aula(c.Db, c.IdAula));
                var respuesta = new JObject
                {
                    ["Instituciones"] = List(c.Db, "instituciones"),
                    ["TipoCertificadosPresenciales"] = List(c.Db, "tiposCertificadoPresencial")
                };
                if (aa == null)
                {
                    respuesta["Alumnos"] = JArray.FromObject(AlumnosDeAula(c.Db, c.IdAula).Select(a => new
                    {
                        IdAlumnoAula = (int)a["IdAlumnoAula"], NombreCompleto = ApellidoNombre(Usuario(c.Db, (int)a["IdUsuario"])),
                        HorasCompletadas = HorasCompletadas(c.Db, (int)a["IdAlumnoAula"]),
                        HorasExigidas = (double?)curso?["CantidadHorasPresencialesExigidas"] ?? 0, HorasSugeridas = (double?)curso?["CantidadHorasPresencialesSugeridas"] ?? 0
                    }).OrderBy(a => a.NombreCompleto));
                }
                else if (idHora < 0)
                {
                    respuesta["HorasPresenciales"] = JArray.FromObject(c.Db.Rows("horasPresenciales").Where(h => (int)h["IdAlumnoAula"] == (int)aa["IdAlumnoAula"]).Select(h =>
                    {
                        var o = Pick(h, "IdHoraPresencial", "Fecha", "CantidadHoras", "Observaciones");
                        o["Institucion"] = NombreDe(c.Db, "instituciones", (int?)h["IdInstitucion"]);
                        o["TipoCertificadoPresencial"] = NombreDe(c.Db, "tiposCertificadoPresencial", (int)h["IdTipoCertificadoPresencial"]);
                        return o;
                    }));
                }
                else
                {
                    var hora = c.Db.Find("horasPresenciales", "IdHoraPresencial", idHora);
                    if (hora == null && idHora != 0)
                    {
                        return new { ErrorType = 4, Error = "NO_ENCONTRADO" };
                    }
                    respuesta["HoraPresencialCompleta"] = new JObject
                    {
                        ["IdHoraPresencial"] = idHora, ["IdAlumnoAula"] = aa["IdAlumnoAula"], ["ApellidoNombreAlumno"] = ApellidoNombre(Usuario(c.Db, (int)aa["IdUsuario"])),
                        ["Observaciones"] = hora?["Observaciones"] ?? "", ["CantidadHoras"] = hora?["CantidadHoras"] ?? 0, ["IdInstitucion"] = hora?["IdInstitucion"],
                        ["IdTipoCertificadoPresencial"] = hora?["IdTipoCertificadoPresencial"] ?? 0, ["Fecha"] = hora?["Fecha"], ["Editable"] = true
                    };
                }
                return respuesta;
            });

            api.Map("POST", "PresentialHours/SaveHoraPresencial", c =>
            {
                var hp = c.Obj("HoraPresencial") ?? new JObject();
                var errores = new List<JObject>();
                if (((int?)hp["IdInstitucion"] ?? 0) == 0)
                {
                    errores.Add(Error("IdInstitucion", "Debe ingresar una institución."));
                }
                if (((int?)hp["IdTipoCertificadoPresencial"] ?? 0) == 0)
                {
                    errores.Add(Error("IdTipoCertificadoPresencial", "Debe ingresar el tipo de certificado."));
                }
                if (((double?)hp["CantidadHoras"] ?? 0) <= 0 || (double)hp["CantidadHoras"] > 9999)
                {
                    errores.Add(Error("CantidadHoras", "La cantidad de horas debe estar entre 1 y 9999."));
                }
                if (hp["Fecha"] == null || hp["Fecha"].Type == JTokenType.Null)
                {
                    errores.Add(Error("Fecha", "Debe ingresar la fecha."));
                }
                var id = (int?)hp["IdHoraPresencial"] ?? 0;
                var hora = id == 0 ? null : c.Db.Find("horasPresenciales", "IdHoraPresencial", id);
                if (c.Db.Find("alumnoaula", "IdAlumnoAula", (int?)hp["IdAlumnoAula"] ?? 0) == null || (id != 0 && hora == null))
                {
                    errores.Add(Error("IdAlumnoAula", "El alumno o el certificado no existen."));
                }
                if (errores.Count > 0)
                {
                    return new { Saved = false, ErrorItems = errores, IdHoraPresencial = id };
                }
                hora = hora ?? c.Db.Insert("horasPresenciales", "IdHoraPresencial", new JObject { ["IdAlumnoAula"] = hp["IdAlumnoAula"] });
                foreach (var f in new[] { "IdInstitucion", "IdTipoCertificadoPresencial", "CantidadHoras", "Fecha", "Observaciones" })
                {
                    hora[f] = hp[f];
                }
                return new { Saved = true, ErrorItems = new List<JObject>(), IdHoraPresencial = (int)hora["IdHoraPresencial"] };
            });

            api.Map("PUT", "PresentialHours/DeleteHoraPresencial", c =>
            {
                if (c.Str("Clave") != (string)c.User["clave"])
                {
                    return new { CompleteOK = false, Error = "La contraseña ingresada no es correcta." };
                }
                var hora = c.Db.Find("horasPresenciales", "IdHoraPresencial", c.Int("IdHoraPresencial"));
                if (hora == null)
                {
                    return new { CompleteOK = false, Error = "El certificado no existe." };
                }
                hora.Remove();
                return new { CompleteOK = true, Error = (string)null };
            });
        }
    }
}

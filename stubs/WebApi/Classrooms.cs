// Stand-in for the campus Web API: news, classrooms and their contents, calendar, billboard, tools,
// videoconferences and pre-enrolment.
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        internal static void MapClassrooms(WebApiServer api)
        {
            api.Map("GET", "News/GetNews", c =>
            {
                var desde = DateTime.Now.AddDays(-7);
                return new
                {
                    News = new
                    {
                        mensajeNoLeidos = Recibidos(c).Count(m => !Leido(m, c.IdUsuario)),
                        mensajeNoticias = Foros(c).Count(f => (DateTime)f["FechaHoraCreacion"] >= desde),
                        mensajeClases = Eventos(c).Count(e => (DateTime)e["FechaCalendario"] >= desde && (DateTime)e["FechaCalendario"] <= DateTime.Now),
                        mensajeVideoConferencia = c.Db.Rows("videoconferencias").Count(v => (int)v["IdAula"] == c.IdAula && Fin(v) > DateTime.Now),
                        mensajeSaldo = c.Tipo == 5 ? "$ " + Cargos(c).Where(x => (int)x["IdEstadoCobranza"] == 1).Sum(Importe).ToString("0.00", Inv) : ""
                    }
                };
            });

            // For a student: charges due, pending evaluations and tasks not yet delivered of the classroom, presential hours.
            api.Map("POST", "News/GetNewsDetail", c =>
            {
                var aa = AlumnoAula(c);
                return new
                {
                    CargosConVto = Cargos(c).Where(x => (int)x["IdEstadoCobranza"] == 1).OrderBy(x => (DateTime)x["FechaVto"])
                        .Select(x => new { IdCobranza = (int)x["IdCobranza"], Nombre = x["Concepto"] + " - " + x["Periodo"], Importe = Importe(x), NombreImagen = "novedad_cargo.png", FechaVto = (DateTime)x["FechaVto"] }),
                    ListaExamenes = (aa == null ? Enumerable.Empty<JObject>() : ExamenesPendientes(c, aa)).Where(e => (DateTime)e["FechaHabHasta"] > DateTime.Now)
                        .Select(e => new { IdExamen = (int)e["idexamen"], Examen = (string)e["nombre"], NombreImagen = "novedad_examen.png", FechaVto = (DateTime)e["FechaHabHasta"] }),
                    ListaTareas = Eventos(c).Where(e => aa != null && (bool)e["Tarea"] && (DateTime)e["FechaVto"] >= DateTime.Now
                            && !c.Db.Rows("correos").Any(m => (int)m["IdEvento"] == (int)e["IdEvento"] && (int)m["IdUsuarioRemitente"] == c.IdUsuario))
                        .Select(e => new { IdEvento = (int)e["IdEvento"], Nombre = (string)e["Nombre"], NombreImagen = "novedad_tarea.png", FechaVto = (DateTime)e["FechaVto"] }),
                    HorasPresenciales = c.Db.Rows("alumnoaula").Where(x => (int)x["IdUsuario"] == c.IdUsuario).Select(x => (Link: x, Aula: Aula(c.Db, (int)x["IdAula"])))
                        .Where(x => (double)Curso(c.Db, x.Aula)["CantidadHorasPresencialesExigidas"] > 0)
                        .Select(x => new
                        {
                            Aula = (string)x.Aula["Nombre"], HorasCompletadas = HorasCompletadas(c.Db, (int)x.Link["IdAlumnoAula"]),
                            HorasExigidas = (double)Curso(c.Db, x.Aula)["CantidadHorasPresencialesExigidas"]
                        }),
                    TimeZone = TimeZoneInfo.Local.Id
                };
            });

            api.Map("GET", "ClassRooms/GetModulos", c => new { Modulos = new JArray(c.Db.Rows("modulos").Where(m => (int)m["IdAula"] == c.IdAula).Select(m => Pick(m, "Id", "Nombre"))) });

            api.Map("POST", "ClassRooms/GetClasesPorAulayModulo", c => new
            {
                Clases = Eventos(c).Where(e => (int)e["IdModulo"] == c.Int("IdModulo")).Select(e => new
                {
                    IdEvento = (int)e["IdEvento"], Tipo = (string)e["Tipo"], FechaCalendario = (DateTime)e["FechaCalendario"],
                    NombreyArchivos = (string)e["Nombre"] + (e["Archivos"].Any() ? " (" + e["Archivos"].Count() + " archivos)" : "")
                })
            });

            api.Map("PUT", "ClassRooms/GetClase", c =>
            {
                var e = c.Db.Find("eventos", "IdEvento", c.Int("IdEvento"));
                return e == null ? (object)new { ErrorType = 4, Error = "NO_ENCONTRADO" } : new
                {
                    EventoCompleto = new
                    {
                        Nombre = (string)e["Nombre"], Descripcion = (string)e["Descripcion"],
                        Archivos = e["Archivos"].Select(a => Pick((JObject)a, "Nombre", "Descripcion", "Path"))
                    }
                };
            });

            api.Map("GET", "Files/GetDocuments", c => new
            {
                Documents = c.Db.Rows("documentos").Where(d => (int)d["IdAula"] == c.IdAula)
                    .Select(d => Pick(d, "IdArchivo", "Nombre", "Descripcion", "Evento", "Path", "FechaHoraCreacion", "Modulo", "Download"))
            });

            // The classroom's classes, tasks and videoconferences.
            api.Map("GET", "Scheduler/GetScheduler", c =>
            {
                var clases = Eventos(c).Select(e => new
                {
                    Title = (string)e["Nombre"], Description = NombreDe(c.Db, "modulos", (int)e["IdModulo"]), IsAllDay = ((DateTime)e["FechaCalendario"]).TimeOfDay == TimeSpan.Zero,
                    Start = (DateTime)e["FechaCalendario"], End = ((DateTime)e["FechaCalendario"]).TimeOfDay == TimeSpan.Zero ? (DateTime)e["FechaCalendario"] : ((DateTime)e["FechaCalendario"]).AddHours(2), IdEvento = (int)e["IdEvento"],
                    FechaCalendario = (DateTime)e["FechaCalendario"], Modulo = NombreDe(c.Db, "modulos", (int)e["IdModulo"]), Clase = (string)e["Nombre"],
                    Modalidad = (string)e["Modalidad"], Habilitada = 1
                });
                var videos = c.Db.Rows("videoconferencias").Where(v => (int)v["IdAula"] == c.IdAula).Select(v => new
                {
                    Title = (string)v["Nombre"], Description = (string)v["Descripcion"], IsAllDay = false,
                    Start = (DateTime)v["FechaCalendario"], End = Fin(v), IdEvento = 0,
                    FechaCalendario = (DateTime)v["FechaCalendario"], Modulo = NombreDe(c.Db, "modulos", (int)v["IdModulo"]), Clase = (string)v["Nombre"],
                    Modalidad = "Videoconferencia", Habilitada = 1
                });
                return new { Events = clases.Concat(videos).OrderBy(e => e.Start), FechaInicial = DateTime.Today };
            });

            api.Map("GET", "Curse/GetCurseDetail", c =>
            {
                var curso = Curso(c.Db, Aula(c.Db, c.IdAula));
                return curso == null ? (object)new { ErrorType = 4, Error = "SIN_AULA" } : new { Nombre = (string)curso["Nombre"], Descripcion = (string)curso["Descripcion"] };
            });

            api.Map("GET", "BillBoard/GetBillBoard", c => new
            {
                Noticias = Foros(c).OrderByDescending(f => (DateTime)f["FechaHoraCreacion"]).Select(f => new
                {
                    Nombre = (string)f["Nombre"], NombreCreador = NombreUsuario(Usuario(c.Db, (int)f["IdUsuarioCreador"])),
                    FechaHoraCreacion = (DateTime)f["FechaHoraCreacion"], Descripcion = (string)f["Descripcion"]
                })
            });

            api.Map("GET", "Tools/GetTools", c => new { Tools = c.Db.Rows("herramientas").Select(h => Pick(h, "Nombre", "Descripcion", "URL")) });

            // A session shows its link from 15 minutes before it starts until it ends.
            api.Map("GET", "VideoConference/GetVideoConferences", c => new
            {
                VideoConferencias = c.Db.Rows("videoconferencias").Where(v => (int)v["IdAula"] == c.IdAula && (int)v["IdModulo"] == c.Int("IdModulo")).Select(v => new
                {
                    Nombre = (string)v["Nombre"], Descripcion = (string)v["Descripcion"], FechaCalendario = (DateTime)v["FechaCalendario"],
                    MostrarLink = DateTime.Now >= ((DateTime)v["FechaCalendario"]).AddMinutes(-15) && DateTime.Now < Fin(v),
                    Estado = DateTime.Now >= Fin(v) ? "Finalizada" : DateTime.Now >= (DateTime)v["FechaCalendario"] ? "En curso" : "Próxima"
                }),
                CabeceraFecha = "Fecha y hora del campus: " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"),
                Link = (string)Aula(c.Db, c.IdAula)?["LinkVideoconferencia"]
            });

            // Courses open for enrolment.
            api.Map("GET", "Preinscription/GetCarreras", c => new
            {
                Carreras = List(c.Db, "carreras"),
                Cursos = c.Db.Rows("cursos").Where(x => (DateTime)x["FechaInscrHasta"] >= DateTime.Today).Select(x => Pick(x, "IdCurso", "Nombre", "IdCarrera"))
            });

            api.Map("POST", "Preinscription/DoPreinscription", c =>
            {
                if (c.Db.Rows("preinscripciones").Any(p => (int)p["IdUsuario"] == c.IdUsuario && (int)p["IdCurso"] == c.Int("IdCurso")))
                {
                    return new { CompleteOK = false, PreviousPreinscription = true, IdPreinscripcion = 0 };
                }
                var p = c.Db.Insert("preinscripciones", "IdPreinscripcion", new JObject { ["IdUsuario"] = c.IdUsuario, ["IdCurso"] = c.Int("IdCurso"), ["Fecha"] = DateTime.Now });
                return new { CompleteOK = true, PreviousPreinscription = false, IdPreinscripcion = (int)p["IdPreinscripcion"] };
            });
        }

        /// <summary>Classes and tasks of the active classroom.</summary>
        static IEnumerable<JObject> Eventos(Call c)
        {
            return c.Db.Rows("eventos").Where(e => (int)e["IdAula"] == c.IdAula);
        }

        /// <summary>Billboard posts of the active classroom and those for every classroom (IdAula 0).</summary>
        static IEnumerable<JObject> Foros(Call c)
        {
            return c.Db.Rows("foros").Where(f => (int)f["IdAula"] == c.IdAula || (int)f["IdAula"] == 0);
        }

        static DateTime Fin(JObject videoconferencia)
        {
            return ((DateTime)videoconferencia["FechaCalendario"]).AddMinutes((int)videoconferencia["Duracion"]);
        }

        static double HorasCompletadas(Store db, int idAlumnoAula)
        {
            return db.Rows("horasPresenciales").Where(h => (int)h["IdAlumnoAula"] == idAlumnoAula).Sum(h => (double)h["CantidadHoras"]);
        }
    }
}

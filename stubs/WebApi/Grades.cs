// Stand-in for the campus Web API: grades, evaluations (taking and grading them), grading by teachers
// and grade states.
using Newtonsoft.Json.Linq;

namespace SysaDex.WebApi
{
    internal static partial class Endpoints
    {
        internal static void MapGrades(WebApiServer api)
        {
            // IdAulaActiva 0: every classroom. Of an evaluation's attempts the last one counts, the
            // others go to OtrosIntentos; rejected grades are not shown.
            api.Map("GET", "Grades/GetGrades", c =>
            {
                var links = c.Db.Rows("alumnoaula").Where(a => (int)a["IdUsuario"] == c.IdUsuario && (c.IdAula == 0 || (int)a["IdAula"] == c.IdAula)).Select(a => (int)a["IdAlumnoAula"]).ToList();
                var notas = c.Db.Rows("notas").Where(n => links.Contains((int)n["IdAlumnoAula"]) && (int)n["IdEstadoNota"] != 2).ToList();
                var otros = notas.Where(n => n["IdExamen"].Type != JTokenType.Null && notas.Any(m => (int?)m["IdExamen"] == (int)n["IdExamen"] && (int)m["IdAlumnoAula"] == (int)n["IdAlumnoAula"] && (DateTime)m["FechaNota"] > (DateTime)n["FechaNota"])).ToList();
                return new
                {
                    Calificaciones = notas.Except(otros).OrderByDescending(n => (DateTime)n["FechaNota"]).Select(n => Calificacion(c.Db, n)),
                    OtrosIntentos = otros.OrderByDescending(n => (DateTime)n["FechaNota"]).Select(n => Calificacion(c.Db, n))
                };
            });

            // The questions of an evaluation grade with the answers the student chose.
            api.Map("POST", "Grades/GetGradeDetail", c =>
            {
                var nota = c.Db.Find("notas", "IdAlumnoNota", c.Int("IdAlumnoNota"));
                var examen = nota == null ? null : c.Db.Find("examenes", "idexamen", (int?)nota["IdExamen"] ?? 0);
                return new
                {
                    ExamenDetalle = examen?["Preguntas"].Select(p => new
                    {
                        Pregunta = (string)p["nombre"],
                        RespuesaAlumno = (string)p["Respuestas"].FirstOrDefault(r => nota["Respuestas"].Any(x => (int)x["idexamenrespuesta"] == (int)r["idexamenrespuesta"]))?["nombre"] ?? "Sin contestar"
                    })
                };
            });

            api.Map("GET", "Evaluation/GetEvaluationsPending", c =>
            {
                var aa = AlumnoAula(c);
                var examen = c.Db.Find("examenes", "idexamen", c.Int("IdExamen"));
                switch (c.Int("TipoConsulta"))
                {
                    case 1:
                        return new
                        {
                            ExamenesPendientes = aa == null ? new List<object>() : ExamenesPendientes(c, aa).Select(e => (object)new
                            {
                                IdExamen = (int)e["idexamen"], Modulo = NombreDe(c.Db, "modulos", (int)e["IdModulo"]), Nombre = (string)e["nombre"],
                                FechaPub = (DateTime)e["FechaPub"], FechaHabDesde = (DateTime)e["FechaHabDesde"], FechaHabHasta = (DateTime)e["FechaHabHasta"],
                                DiasHastaVto = (((DateTime)e["FechaHabHasta"]).Date - DateTime.Today).Days, URL = (string)e["URL"], TipoExamen = (string)e["TipoExamen"]
                            }).ToList()
                        };
                    case 2:
                        return examen == null || aa == null ? (object)new { ErrorType = 4, Error = "NO_ENCONTRADO" } : new
                        {
                            Examen = new
                            {
                                Examen = Examen(examen),
                                Notas = Intentos(c.Db, aa, examen).OrderByDescending(n => (DateTime)n["FechaNota"]).Select(n => new
                                {
                                    idalumnonota = (int)n["IdAlumnoNota"], nota = (double)n["Nota"], nombre = (string)n["Nombre"], idexamen = (int)n["IdExamen"],
                                    idalumnoaula = (int)n["IdAlumnoAula"], fechanota = (DateTime)n["FechaNota"], IdTipoNota = (int?)n["IdTipoNota"],
                                    IdResultadoCursada = (int?)n["IdResultadoCursada"], Anulada = (bool)n["Anulada"], Comentario = (string)n["Comentario"],
                                    FechaHoraComentario = (DateTime?)n["FechaHoraComentario"], IdEstadoNota = (int)n["IdEstadoNota"]
                                })
                            }
                        };
                    default:
                        // The questions and their answers, without saying which one is right.
                        return examen == null ? (object)new { ErrorType = 4, Error = "NO_ENCONTRADO" } : new
                        {
                            Estructura = new
                            {
                                Examenes = new[] { Examen(examen) },
                                Preguntas = examen["Preguntas"].Select(p => new
                                {
                                    idexamenpregunta = (int)p["idexamenpregunta"], numeroorden = (int)p["numeroorden"],
                                    nombre = (string)p["nombre"], RespuestaSeleccionada = 0,
                                    Respuestas = p["Respuestas"].Select(r => new { idexamenrespuesta = (int)r["idexamenrespuesta"], nombre = (string)r["nombre"], idexamenpregunta = (int)p["idexamenpregunta"] })
                                })
                            }
                        };
                }
            });

            // Inicio creates the attempt (refused when none is left, past due or already tried today
            // where one a day is allowed); Fin grades the chosen answers and stores the grade on it.
            api.Map("POST", "Evaluation/SaveExamen", c =>
            {
                var aa = AlumnoAula(c);
                var examen = c.Db.Find("examenes", "idexamen", c.Int("IdExamen"));
                if (aa == null || examen == null)
                {
                    return new { ErrorType = 4, Error = "NO_ENCONTRADO" };
                }
                if (c.Int("TipoAccion") == 1)
                {
                    var intentos = Intentos(c.Db, aa, examen).ToList();
                    if (intentos.Count >= (int)examen["NroIntentos"] || (DateTime)examen["FechaHabHasta"] <= DateTime.Now
                        || ((bool)examen["SoloUnIntentoAlDia"] && intentos.Any(n => ((DateTime)n["FechaNota"]).Date == DateTime.Today)))
                    {
                        return new { ErrorType = 5, Error = "SIN_INTENTOS" };
                    }
                    var intento = c.Db.Insert("notas", "IdAlumnoNota", new JObject
                    {
                        ["IdAlumnoAula"] = aa["IdAlumnoAula"], ["Nombre"] = examen["nombre"], ["Nota"] = 0.0, ["FechaNota"] = DateTime.Now, ["IdTipoNota"] = 3,
                        ["IdResultadoCursada"] = 1, ["IdEstadoNota"] = 1, ["FechaEstado"] = DateTime.Now, ["Anulada"] = false, ["Comentario"] = "",
                        ["FechaHoraComentario"] = null, ["IdExamen"] = examen["idexamen"], ["Respuestas"] = new JArray(), ["Vencida"] = false
                    });
                    return new { IdAlumnoNota = (int)intento["IdAlumnoNota"], Saved = true };
                }
                var nota = c.Db.Find("notas", "IdAlumnoNota", c.Int("IdAlumnoNota"));
                if (nota == null || (int?)nota["IdExamen"] != (int)examen["idexamen"] || (int)nota["IdAlumnoAula"] != (int)aa["IdAlumnoAula"])
                {
                    return new { ErrorType = 4, Error = "NO_ENCONTRADO" };
                }
                var elegidas = c.Obj("respuestas")?["Preguntas"]?.Select(p => (int?)p["RespuestaSeleccionada"] ?? 0).ToList() ?? new List<int>();
                double correctas = 0, incorrectas = 0, sinContestar = 0, obtenida = 0, total = 0;
                var respuestas = new JArray();
                foreach (var p in examen["Preguntas"])
                {
                    var elegida = p["Respuestas"].FirstOrDefault(r => elegidas.Contains((int)r["idexamenrespuesta"]));
                    total += (double)p["Puntaje"];
                    if (elegida == null)
                    {
                        sinContestar++;
                        continue;
                    }
                    respuestas.Add(new JObject { ["idexamenpregunta"] = p["idexamenpregunta"], ["idexamenrespuesta"] = elegida["idexamenrespuesta"] });
                    if ((bool)elegida["correcta"])
                    {
                        correctas++;
                        obtenida += (double)p["Puntaje"];
                    }
                    else
                    {
                        incorrectas++;
                    }
                }
                nota["Nota"] = Math.Round(total == 0 ? 0 : 10 * obtenida / total, 2);
                nota["Respuestas"] = respuestas;
                return new
                {
                    IdAlumnoNota = (int)nota["IdAlumnoNota"], Saved = true,
                    Resultado = new { Correctas = correctas, Incorrectas = incorrectas, SinContestar = sinContestar, Nota = (double)nota["Nota"], PuntuacionObtenida = obtenida, PuntuacionTotal = total }
                };
            });

            // SolicitudLista: the student's grades; else one grade (IdAlumnoNota 0: a blank new one).
            api.Map("GET", "GradesAdmin/GetNotasParaCalificar", c =>
            {
                if (c.Bool("SolicitudLista"))
                {
                    return new
                    {
                        Notas = c.Db.Rows("notas").Where(n => (int)n["IdAlumnoAula"] == c.Int("IdAlumnoAula")).OrderByDescending(n => (DateTime)n["FechaNota"]).Select(n =>
                        {
                            var o = Calificacion(c.Db, n);
                            o["Vencida"] = n["Vencida"];
                            return o;
                        })
                    };
                }
                var nota = c.Db.Find("notas", "IdAlumnoNota", c.Int("IdAlumnoNota"));
                var aa = c.Db.Find("alumnoaula", "IdAlumnoAula", nota == null ? c.Int("IdAlumnoAula") : (int)nota["IdAlumnoAula"]);
                if (aa == null || (nota == null && c.Int("IdAlumnoNota") != 0))
                {
                    return new { ErrorType = 4, Error = "NO_ENCONTRADO" };
                }
                return new
                {
                    NotaDetallada = new
                    {
                        IdAlumnoNota = (int?)nota?["IdAlumnoNota"] ?? 0, IdAlumnoAula = (int)aa["IdAlumnoAula"], ApellidoNombreAlumno = ApellidoNombre(Usuario(c.Db, (int)aa["IdUsuario"])),
                        Nombre = (string)nota?["Nombre"], Nota = (double?)nota?["Nota"] ?? 0, NotaAnulada = (bool?)nota?["Anulada"] ?? false,
                        Fecha = (DateTime?)nota?["FechaNota"], FechaHoraComentario = (DateTime?)nota?["FechaHoraComentario"], Comentario = (string)nota?["Comentario"],
                        IdTipoNota = nota == null ? 0 : (int?)nota["IdTipoNota"], IdResultadoCursada = (int?)nota?["IdResultadoCursada"], IdEstadoNota = (int?)nota?["IdEstadoNota"] ?? 1,
                        // Evaluation grades come from the evaluation; only the academic department changes a confirmed grade.
                        Editable = nota == null || c.Tipo == 2 || ((int)nota["IdEstadoNota"] != 3 && nota["IdExamen"].Type == JTokenType.Null)
                    },
                    TiposNota = List(c.Db, "tiposNota"),
                    ResultadosCursada = List(c.Db, "resultadosCursada")
                };
            });

            // Creates (IdAlumnoNota 0) or updates; state, annulment and type only from the academic department.
            api.Map("POST", "GradesAdmin/SaveNota", c =>
            {
                var nd = c.Obj("NotaDetallada") ?? new JObject();
                var errores = new List<JObject>();
                if (string.IsNullOrWhiteSpace((string)nd["Nombre"]))
                {
                    errores.Add(Error("Nombre", "Debe ingresar el nombre de la nota."));
                }
                if (nd["Nota"] == null || (double)nd["Nota"] < 0 || (double)nd["Nota"] > 10)
                {
                    errores.Add(Error("Nota", "La nota debe estar entre 0 y 10."));
                }
                if (nd["Fecha"] == null || nd["Fecha"].Type == JTokenType.Null)
                {
                    errores.Add(Error("Fecha", "Debe ingresar la fecha de la nota."));
                }
                var aa = c.Db.Find("alumnoaula", "IdAlumnoAula", (int?)nd["IdAlumnoAula"] ?? 0);
                var id = (int?)nd["IdAlumnoNota"] ?? 0;
                var nota = id == 0 ? null : c.Db.Find("notas", "IdAlumnoNota", id);
                if (aa == null || (id != 0 && nota == null))
                {
                    errores.Add(Error("IdAlumnoAula", "El alumno o la nota no existen."));
                }
                if (errores.Count > 0)
                {
                    return new { Saved = false, ErrorItems = errores, IdAlumnoAula = (int?)nd["IdAlumnoAula"] ?? 0 };
                }
                nota = nota ?? c.Db.Insert("notas", "IdAlumnoNota", new JObject
                {
                    ["IdAlumnoAula"] = aa["IdAlumnoAula"], ["IdTipoNota"] = nd["IdTipoNota"], ["IdEstadoNota"] = 1, ["FechaEstado"] = DateTime.Now,
                    ["Anulada"] = false, ["IdExamen"] = null, ["Respuestas"] = new JArray(), ["Vencida"] = false
                });
                nota["Nombre"] = nd["Nombre"];
                nota["Nota"] = (double)nd["Nota"];
                nota["FechaNota"] = nd["Fecha"];
                nota["Comentario"] = nd["Comentario"];
                nota["FechaHoraComentario"] = nd["FechaHoraComentario"];
                nota["IdResultadoCursada"] = nd["IdResultadoCursada"];
                if (c.Tipo == 2)
                {
                    nota["IdTipoNota"] = nd["IdTipoNota"];
                    nota["Anulada"] = (bool?)nd["NotaAnulada"] ?? false;
                    if ((int?)nd["IdEstadoNota"] is int estado && estado != (int)nota["IdEstadoNota"])
                    {
                        nota["IdEstadoNota"] = estado;
                        nota["FechaEstado"] = DateTime.Now;
                    }
                }
                return new { Saved = true, ErrorItems = new List<JObject>(), IdAlumnoAula = (int)aa["IdAlumnoAula"] };
            });

            api.Map("PUT", "GradesAdmin/DeleteNota", c =>
            {
                if (c.Str("Clave") != (string)c.User["clave"])
                {
                    return new { CompleteOK = false, Error = "La contraseña ingresada no es correcta." };
                }
                var nota = c.Db.Find("notas", "IdAlumnoNota", c.Int("IdAlumnoNota"));
                if (nota == null)
                {
                    return new { CompleteOK = false, Error = "La nota no existe." };
                }
                nota.Remove();
                return new { CompleteOK = true, Error = (string)null };
            });

            // Grades of the caller's classrooms in one state; confirmed ones only of the last DiasAtrasConfirmadas days.
            api.Map("GET", "GradesStatus/GetGradesStatus", c =>
            {
                var aulas = AulasDe(c.Db, c.User).Select(a => (int)a["IdAula"]).ToList();
                var desde = DateTime.Now.AddDays(-c.Int("DiasAtrasConfirmadas"));
                return new
                {
                    Notas = c.Db.Rows("notas").Select(n => (Nota: n, Link: c.Db.Find("alumnoaula", "IdAlumnoAula", (int)n["IdAlumnoAula"])))
                        .Where(x => aulas.Contains((int)x.Link["IdAula"]) && (int)x.Nota["IdEstadoNota"] == c.Int("IdEstadoNota") && (c.Int("IdEstadoNota") != 3 || (DateTime)x.Nota["FechaEstado"] >= desde))
                        .OrderByDescending(x => (DateTime)x.Nota["FechaNota"]).Select(x =>
                        {
                            var o = Calificacion(c.Db, x.Nota);
                            o["IdAlumnoAula"] = x.Link["IdAlumnoAula"];
                            o["Aula"] = Aula(c.Db, (int)x.Link["IdAula"])["Nombre"];
                            o["Alumno"] = ApellidoNombre(Usuario(c.Db, (int)x.Link["IdUsuario"]));
                            return o;
                        })
                };
            });

            api.Map("POST", "GradesStatus/SetGradesStatus", c =>
            {
                foreach (var nota in c.Arr("IdsAlumnoNota").Select(id => c.Db.Find("notas", "IdAlumnoNota", (int)id)).Where(n => n != null))
                {
                    nota["IdEstadoNota"] = c.Int("IdEstadoNota");
                    nota["FechaEstado"] = DateTime.Now;
                }
                return new { Saved = true };
            });
        }

        /// <summary>A grade as CalificacionesBase: the grade text, its type, state and course.</summary>
        static JObject Calificacion(Store db, JObject n)
        {
            var aa = db.Find("alumnoaula", "IdAlumnoAula", (int)n["IdAlumnoAula"]);
            var curso = Curso(db, Aula(db, (int)aa["IdAula"]));
            var examen = db.Find("examenes", "idexamen", (int?)n["IdExamen"] ?? 0);
            var tipo = NombreDe(db, "tiposNota", (int?)n["IdTipoNota"]);
            return new JObject
            {
                ["IdAlumnoNota"] = n["IdAlumnoNota"], ["FechaNota"] = n["FechaNota"], ["Nombre"] = n["Nombre"],
                ["Nota"] = NotaTexto((double)n["Nota"], (double?)examen?["NotaMinima"] ?? (double)curso["NotaMinAprobacion"]),
                ["TipoNotaDisp"] = tipo, ["TipoNota"] = tipo, ["IdResultadoCursada"] = (int?)n["IdResultadoCursada"] ?? 0, ["Curso"] = curso["Nombre"],
                ["IdTipoNota"] = n["IdTipoNota"], ["Anulada"] = (bool)n["Anulada"] ? "X" : "", ["NotaCero"] = (double)n["Nota"] == 0 ? 1 : 0,
                ["Comentario"] = n["Comentario"], ["FechaComentario"] = n["FechaHoraComentario"], ["Estado"] = NombreDe(db, "estadosNota", (int)n["IdEstadoNota"])
            };
        }

        static JObject Examen(JObject e)
        {
            var o = Pick(e, "nombre", "Tiempo", "NroIntentos", "NotaMinima", "SoloUnIntentoAlDia");
            o["cantpregfacil"] = e["Preguntas"].Count(p => (int)p["dificultad"] == 1);
            o["cantpregmedia"] = e["Preguntas"].Count(p => (int)p["dificultad"] == 2);
            o["cantpregdificil"] = e["Preguntas"].Count(p => (int)p["dificultad"] == 3);
            return o;
        }

        static IEnumerable<JObject> Intentos(Store db, JObject aa, JObject examen)
        {
            return db.Rows("notas").Where(n => (int?)n["IdExamen"] == (int)examen["idexamen"] && (int)n["IdAlumnoAula"] == (int)aa["IdAlumnoAula"]);
        }

        /// <summary>Published evaluations of the classroom with attempts left (past-due ones too).</summary>
        static IEnumerable<JObject> ExamenesPendientes(Call c, JObject aa)
        {
            return c.Db.Rows("examenes").Where(e => (int)e["IdAula"] == (int)aa["IdAula"] && (DateTime)e["FechaHabDesde"] <= DateTime.Now && Intentos(c.Db, aa, e).Count() < (int)e["NroIntentos"]);
        }
    }
}

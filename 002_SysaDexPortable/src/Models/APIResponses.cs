/*
 * Declares the response classes that API answers are read into, layered so error handling can be
 * shared. APIResponsesBase holds the error fields behind IAPIResponseErrorable, and APIResponses
 * adds TokenExpired. ProcessCompleteAPIResponse adds a CompleteOK flag for operations, and each
 * concrete class then adds its payload lists or objects. Members absent from an answer keep their
 * defaults: null for lists, strings and objects, 0 or false for numbers and flags, and
 * DateTime.MinValue for dates. A few payloads are declared as public fields rather than
 * properties.
 */
using System;
using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// Root of every error-carrying response here; implementing IAPIResponseErrorable lets shared
    /// code inspect the error fields of any subclass through that interface.
    /// </summary>
    public class APIResponsesBase : IAPIResponseErrorable
    {
        public APIResponsesBase()
        {
        }
        public string Error { get; set; }
        public string ErrorContent { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    /// <summary>
    /// Adds TokenExpired; classes that derive from APIResponsesBase directly, such as
    /// APIResponseDevice, do not have it.
    /// </summary>
    public class APIResponses: APIResponsesBase
    {
        public APIResponses()
        {
        }

        public bool TokenExpired { get; set; }
    }

    /// <summary>
    /// Derives from APIResponsesBase rather than APIResponses, so it has the error fields but no
    /// TokenExpired.
    /// </summary>
    public class APIResponseDevice : APIResponsesBase
    {
        public APIResponseDevice()
        {
        }
        public int IdDevice { get; set; }
    }

    /// <summary>
    /// Returns the token and its expiry in ATExpire together with the user identity. Tipo is a
    /// plain int here, while the requests use the TipoUsuarios type.
    /// </summary>
    public class LoginAPIResponse : APIResponses
    {
        public LoginAPIResponse()
        {
        }
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Apellido { get; set; }
        public int Tipo { get; set; }
        public string AToken { get; set; }
        public DateTime ATExpire { get; set; }
        public bool Activado { get; set; }
        public Int32 IdSesion { get; set; }
        public string UrlFoto { get; set; }
        /// <summary>
        /// Internal setter; JsonProperty lets the answer's JSON fill it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Int32 IdPaisResidencia { get; internal set; }
    }
    /// <summary>
    /// Derives from no response base, so it has no error fields and no TokenExpired. Its expiry is
    /// named ATExpires, not ATExpire as in LoginAPIResponse, so the two do not fill each other by
    /// name.
    /// </summary>
    public class APITokenResult
    {
        public int Id { get; set; }
        public string AToken { get; set; }
        public DateTime ATExpires { get; set; }
    }
    public class MenuAPIResponse : APIResponses
    {
        public MenuAPIResponse()
        {
        }
        public List<MenuSimpleResult> MenuItems { get; set; }
    }
    /// <summary>
    /// EsperandoAula is a separate flag; nothing here ties its value to the contents of
    /// AulasActivas.
    /// </summary>
    public class AulasActivasAPIResponse : APIResponses
    {
        public AulasActivasAPIResponse()
        {
        }
        public List<AulaActiva> AulasActivas { get; set; }
        public bool EsperandoAula { get; set; }
    }
    public class DocumentsAPIResponse : APIResponses
    {
        public DocumentsAPIResponse()
        {
        }
        public List<DocumentosResult> Documents { get; set; }
    }
    public class SchedulerAPIResponse : APIResponses
    {
        public SchedulerAPIResponse()
        {
        }
        public List<SchedulerViewModel> Events { get; set; }

        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue when the answer omits it.
        /// </summary>
        public DateTime FechaInicial { get; set; }
    }
    /// <summary>
    /// Both lists are typed as CalificacionesBase, so the empty subclasses CalificacionesResult and
    /// OtrosIntentosResult are not needed to read them.
    /// </summary>
    public class GradesAPIResponse : APIResponses
    {
        public GradesAPIResponse()
        {
        }

        public List<CalificacionesBase> Calificaciones { get; set; }
        public List<CalificacionesBase> OtrosIntentos { get; set; }

    }
    public class GradesDetailAPIResponse : APIResponses
    {
        public GradesDetailAPIResponse()
        {
        }

        public List<ExamenDetalleResult> ExamenDetalle { get; set; }

    }

    public class CloseSessionAPIResponse : APIResponses
    {
        public CloseSessionAPIResponse()
        {
        }

        public bool Closed { get; set; }

    }

    public class ErrorLogAPIResponse : APIResponses
    {
        public ErrorLogAPIResponse()
        {
        }
        public bool Saved { get; set; }
    }

    /// <summary>
    /// Returns the full user and student objects, while StudentOperationAPIResponse returns only
    /// IdUsuario and a Saved flag.
    /// </summary>
    public class StudentAPIResponse : APIResponses
    {
        public StudentAPIResponse()
        {
        }

        public USUARIO Usuario { get; set; }
        public ALUMNO Alumno { get; set; }
    }
    public class StudentOperationAPIResponse : APIResponses
    {
        public StudentOperationAPIResponse()
        {
        }

        public int IdUsuario { get; set; }
        public bool Saved { get; set; }
    }
    /// <summary>
    /// Four lookup tables, each a list of Id and Nombre pairs.
    /// </summary>
    public class StudentTablesAPIReponse : APIResponses
    {
        public StudentTablesAPIReponse()
        {
        }

        public List<DataListBox> Paises { get; set; }
        public List<DataListBox> Provincias { get; set; }
        public List<DataListBox> TiposDocumento { get; set; }
        public List<DataListBox> EstadosCivil { get; set; }
    }
    public class NewsAPIReponse : APIResponses
    {
        public NewsAPIReponse()
        {
        }

        public NewsViewModel News { get; set; }
    }
    /// <summary>
    /// Base for operation answers: CompleteOK is separate from the inherited error fields, so a
    /// caller may need to check both to know the outcome.
    /// </summary>
    public class ProcessCompleteAPIResponse : APIResponses
    {
        public ProcessCompleteAPIResponse()
        {
        }

        public bool CompleteOK { get; set; }
    }
    /// <summary>
    /// Adds the stored image's Url and IdArchivoFoto to the completion flag.
    /// </summary>
    public class ImageUploadAPIResponse : ProcessCompleteAPIResponse
    {
        public ImageUploadAPIResponse()
        {
        }
        public string Url { get; set; }
        public int IdArchivoFoto { get; set; }
    }

    /// <summary>
    /// A list of pairs rather than a dictionary, so order and repeated keys are kept as received.
    /// </summary>
    public class KeyBoolAPIResponse : APIResponses
    {
        public KeyBoolAPIResponse()
        {
        }

        public List<System.Collections.Generic.KeyValuePair<string, bool>> KeyBool { get; set; }
    }

    public class CarrerasAPIResponse : APIResponses
    {
        public CarrerasAPIResponse()
        {
        }

        public List<DataListBox> Carreras { get; set; }
        public List<CursosResult> Cursos { get; set; }
    }
    public class PreinscriptionAPIResponse : ProcessCompleteAPIResponse
    {
        public PreinscriptionAPIResponse()
        {
        }
        public int IdPreinscripcion { get; set; }
        public bool PreviousPreinscription { get; set; }
    }

    public class UserAPIResponse : ProcessCompleteAPIResponse
    {
        public UserAPIResponse()
        {
        }
        public USUARIO Usuario { get; set; }
    }

    /// <summary>
    /// Correos holds list results and UnCorreo a single message; whichever the answer does not fill
    /// stays null.
    /// </summary>
    public class MailsAPIResponse : ProcessCompleteAPIResponse
    {
        public MailsAPIResponse()
        {
        }
        public List<CorreoResult> Correos { get; set; }
        public CorreoResult UnCorreo { get; set; }
    }

    public class MailsTablesAPIResponse : ProcessCompleteAPIResponse
    {
        public MailsTablesAPIResponse()
        {
        }
        public CorreoResult UnCorreo { get; set; }
        public List<DestCorreo> Destinatarios { get; set; }
        public List<TareaResult> Tareas { get; set; }

    }

    public class SendInternalMailAPIResponse : ProcessCompleteAPIResponse
    {
        public SendInternalMailAPIResponse()
        {
        }
        public int IdMsgCorreo { get; set; }
    }
    public class CurseDetailAPIResponse : APIResponses
    {
        public CurseDetailAPIResponse()
        {
        }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
    }

    public class BillBoardAPIResponse : APIResponses
    {
        public BillBoardAPIResponse()
        {
        }
        public List<ForoResult> Noticias { get; set; }
    }

    public class AccountAPIResponse : APIResponses
    {
        public AccountAPIResponse()
        {
        }
        public List<ViewAccountResult> DetalleCuenta { get; set; }

        public List<FormaCobranzaResult> FormaCobranza { get; set; }

    }
    public class PaymentAPIResponse : ProcessCompleteAPIResponse
    {
        public PaymentAPIResponse()
        {
        }
        /// <summary>
        /// RptaCobranza and URLDestino are public fields, not properties; Newtonsoft.Json fills
        /// public fields as well by default.
        /// </summary>
        public string RptaCobranza;
        public string URLDestino;
        /// <summary>
        /// A list of string pairs, so a repeated variable name is kept rather than overwritten.
        /// </summary>
        public List<System.Collections.Generic.KeyValuePair<string, string>> SessionVars { get; set; }
    }

    public class ModulosAPIResponse : APIResponses
    {
        public ModulosAPIResponse()
        {
        }
        public List<DataListBox> Modulos { get; set; }

    }
    public class ClasesAPIResponse : APIResponses
    {
        public ClasesAPIResponse()
        {
        }
        public List<ContenidosResult> Clases { get; set; }

    }
    public class EventoAPIResponse : APIResponses
    {
        public EventoAPIResponse()
        {
        }
        public EventoCompletoViewModel EventoCompleto { get; set; }

    }
    public class NewsDetailApiResponse : APIResponses
    {
        public NewsDetailApiResponse()
        {
        }

        public List<ExamenesPendienteResult> ListaExamenes { get; set; }
        public List<TareasConVtoResult> ListaTareas { get; set; }
        public List<CargosConVtoResult> CargosConVto { get; set; }
        public List<HorasPresencialesStatusResult> HorasPresenciales { get; set; }

        /// <summary>
        /// A plain string; no conversion is applied here to the dates of the lists above.
        /// </summary>
        public string TimeZone { get; set; }

    }
    public class CobranzaAPIResponse : APIResponses
    {
        public CobranzaAPIResponse()
        {
        }

        /// <summary>
        /// Declared as a public field, unlike most payloads in this file.
        /// </summary>
        public CobranzaResult Cobranza;
    }

    public class ToolsAPIResponse : APIResponses
    {
        public ToolsAPIResponse()
        {
        }

        public List<HerramientasResult> Tools { get; set; }

    }

    public class VideoConferenciasAPIResponse : APIResponses
    {
        public VideoConferenciasAPIResponse()
        {
        }
        public List<VerVideoConferenciaResult> VideoConferencias { get; set; }
        public string CabeceraFecha { get; set; }
        public string Link { get; set; }
    }
    public class CursesAPIResponse : APIResponses
    {
        public CursesAPIResponse()
        {
        }

        public List<MisCursosResult> ListaCursos { get; set; }
    }
    public class CurseMasDatosAPIResponse : APIResponses
    {
        public CurseMasDatosAPIResponse()
        {
        }

        public MisCursosMasDatosViewModel Curso { get; set; }
    }

    public class StudentsAPIResponse : APIResponses
    {
        public StudentsAPIResponse()
        {
        }
        public List<AlumnosResult> ListaAlumnos { get; set; }
    }
    public class GradesStudentAPIResponse : APIResponses
    {
        public GradesStudentAPIResponse()
        {
        }
        public List<NotasAlumnoResult> Notas { get; set; }
        public NuevaNotaViewModel NotaDetallada { get; set; }
        public List<DataListBox> TiposNota { get; set; }
        public List<DataListBox> ResultadosCursada { get; set; }
    }
    /// <summary>
    /// Saved comes with ErrorItems, a list of string pairs that can hold several entries under one
    /// key, and IdAlumnoAula is returned alongside them.
    /// </summary>
    public class GradesAddorUpdAPIResponse : APIResponses
    {
        public GradesAddorUpdAPIResponse()
        {
        }
        public bool Saved { get; set; }
        public List<System.Collections.Generic.KeyValuePair<string, string>> ErrorItems { get; set; }
        public int IdAlumnoAula { get; set; }
    }
    public class EstadisticasAPIResponse : APIResponses
    {
        public EstadisticasAPIResponse()
        {
        }
        public List<EstadisticasResult> EstadisticasAlumnos { get; set; }
    }
    /// <summary>
    /// Groups several payloads: result lists, one full record and two lookup tables, each staying
    /// null when not filled.
    /// </summary>
    public class HorasPresencialesAPIResponse : APIResponses
    {
        public HorasPresencialesAPIResponse()
        {
        }
        public List<HorasPresencialesCompletadasResult> HorasPresenciales { get; set; }
        public List<AlumnosHPResult> Alumnos { get; set; }
        public NuevaHoraPresencialViewModel HoraPresencialCompleta { get; set; }
        public List<DataListBox> Instituciones { get; set; }
        public List<DataListBox> TipoCertificadosPresenciales { get; set; }
    }
    /// <summary>
    /// Same shape as GradesAddorUpdAPIResponse, but returns IdHoraPresencial.
    /// </summary>
    public class HorasPresencialesAddorUpdAPIResponse : APIResponses
    {
        public HorasPresencialesAddorUpdAPIResponse()
        {
        }
        public bool Saved { get; set; }
        public List<System.Collections.Generic.KeyValuePair<string, string>> ErrorItems { get; set; }
        public int IdHoraPresencial { get; set; }
    }
    /// <summary>
    /// Uses the same AlumnosHPResult item type as HorasPresencialesAPIResponse.Alumnos, under the
    /// name ListaAlumnos.
    /// </summary>
    public class PHAlumnosAPIResponse : APIResponses
    {
        public PHAlumnosAPIResponse()
        {
        }
        public List<AlumnosHPResult> ListaAlumnos { get; set; }
    }
    public class GradesStatusAPIResponse : APIResponses
    {
        public GradesStatusAPIResponse()
        {
        }
        public List<NotasCambioEstadoViewModel> Notas { get; set; }
    }
    public class GradesStatusChangedAPIResponse : APIResponses
    {
        public GradesStatusChangedAPIResponse()
        {
        }

        public bool Saved { get; set; }
    }

    /// <summary>
    /// All three payloads are public fields rather than properties.
    /// </summary>
    public class EvaluationsAPIResponses : APIResponses
    {
        public EvaluationsAPIResponses()
        {
        }


        public EstructuraNivelPregunta Estructura;
        public ExamenConfirmacionResult Examen;
        public List<EvaluationsPendingResult> ExamenesPendientes;
    }
    /// <summary>
    /// Saved, IdAlumnoNota and Resultado come back together; Resultado stays null unless the answer
    /// fills it.
    /// </summary>
    public class EvaluationsSaveAPIResponse : APIResponses
    {
        public EvaluationsSaveAPIResponse()
        {
        }

        public int IdAlumnoNota { get; set; }

        public ExamenGradeResult Resultado { get; set; }

        public bool Saved { get; set; }

    }

}

/*
 * Declares the request payload classes for calls to the server API. They form two families that
 * differ in how the caller is identified. Classes derived from APIInitialRequests carry the fixed
 * application key from Constants.API_KEY_APP. Classes derived from APIRequests carry an AToken
 * that the caller supplies, and APIRequestsLogged extends that family with the user, session and
 * classroom ids most requests share. Both bases compute the language id once, when the object is
 * constructed, from the current resource culture, and many subclasses add no members at all.
 */
using SysaDex.Portable.Helpers;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// Base of the token family: nothing here fills AToken, so callers must set it before the
    /// request is used.
    /// </summary>
    public class APIRequests
    {
        public APIRequests()
        {
        }
        public string AToken { get; set; }
        /// <summary>
        /// The field initializer runs at construction, so a request built before a culture change
        /// keeps the old language id. Resources.Culture must hold a value at that moment, because
        /// ToString is called on it directly.
        /// </summary>
        private int _IdIdioma = Varios.CultureToNumber(MyResourcesX.Resources.Culture.ToString());
        /// <summary>
        /// Getter-only, so the id cannot be set per request; to use another language, change the
        /// resource culture before constructing the object.
        /// </summary>
        public int IdIdioma { get { return _IdIdioma; } }
    }

    /// <summary>
    /// Base of the key family, used where no AToken is carried; it shares no base class with
    /// APIRequests, so code typed against one cannot take the other.
    /// </summary>
    public class APIInitialRequests
    {
        public APIInitialRequests()
        {
        }
        private int _IdIdioma = Varios.CultureToNumber(MyResourcesX.Resources.Culture.ToString());
        /// <summary>
        /// Copied from Constants.API_KEY_APP at construction and never settable, so every instance
        /// carries the same key.
        /// </summary>
        private string _APIKey = Constants.API_KEY_APP;
        public int IdIdioma { get { return _IdIdioma; } }
        public string APIKey { get { return _APIKey; } }
    }

    /// <summary>
    /// All device fields are strings that stay null unless the caller sets them.
    /// </summary>
    public class APIRequestDevice : APIInitialRequests
    {
        public APIRequestDevice()
        {
        }
        public string Device { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string Manufacturer { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string UniqueId { get; set; }
    }

    /// <summary>
    /// Adds identity and context ids to the token family; any int id left unset stays 0, so an
    /// unset id cannot be told apart from an explicit 0.
    /// </summary>
    public class APIRequestsLogged : APIRequests
    {
        public APIRequestsLogged()
        {
        }
        public int IdUsuario { get; set; }
        public TipoUsuarios TipoUsuario { get; set; }        
        public int IdAulaActiva { get; set; }
        public int IdAlumnoNota { get; set; }

        public int IdSesion { get; set; }

    }


	/// <summary>
	/// Like the other classes below with empty bodies, this adds nothing to its base; only the type
	/// name tells it apart.
	/// </summary>
	public class MenuAPIRequest : APIRequestsLogged
	{
		public MenuAPIRequest()
		{
		}
	}
    public class DocumentsAPIRequest : APIRequestsLogged
    {
        public DocumentsAPIRequest()
        {
        }
    }
    public class SchedulerAPIRequest : APIRequestsLogged
    {
        public SchedulerAPIRequest()
        {
        }
    }
    public class AulasActivasAPIRequest : APIRequestsLogged
	{
		public AulasActivasAPIRequest()
		{
		}
    }
    public class GradesAPIRequest : APIRequestsLogged
    {
        public GradesAPIRequest()
        {
        }
    }
    public class NewsAPIRequest : APIRequestsLogged
    {
        public NewsAPIRequest()
        {
        }
    }
    /// <summary>
    /// Empty like its neighbours but derived from the key family, so it carries APIKey instead of
    /// AToken and the user ids.
    /// </summary>
    public class StudentTablesAPIRequest : APIInitialRequests
    {
        public StudentTablesAPIRequest()
        {
        }
    }
    public class StudentAPIRequest : APIRequestsLogged
    {
        public StudentAPIRequest()
        {
        }
    }
    /// <summary>
    /// Declares its own IdSesion because the key-family base has none; the other fields are free
    /// text.
    /// </summary>
    public class APIRequestErrorLog : APIInitialRequests
    {
        public APIRequestErrorLog()
        {
        }
        public int IdSesion { get; set; }

        public string AppVersion { get; set; }

        public string Tipo { get; set; }

        public string Titulo { get; set; }
        public string Mensaje { get; set; }
    }

    /// <summary>
    /// Has exactly the same members as APIRequestStudentAdd, so only the class chosen distinguishes
    /// an update from an add.
    /// </summary>
    public class APIRequestStudentUpdate : APIInitialRequests
    {
        public APIRequestStudentUpdate()
        {
        }
        public USUARIO Usuario { get; set; }
        public ALUMNO Alumno { get; set; }
    }
    public class APIRequestStudentAdd : APIInitialRequests
    {
        public APIRequestStudentAdd()
        {
        }
        public USUARIO Usuario { get; set; }
        public ALUMNO Alumno { get; set; }
    }
    public class APIRequestSendEmail : APIInitialRequests
    {
        public APIRequestSendEmail()
        {
        }
        public string Destinatarios { get; set; }
        public string Titulo { get; set; }
        public string Mensaje { get; set; }
    }
    /// <summary>
    /// IdUsuario is declared here because the key family inherits no user id.
    /// </summary>
    public class APIRequestImage : APIInitialRequests
    {
        public APIRequestImage()
        {
        }
        public int IdUsuario { get; set; }
        public string Tipo { get; set; }
    }
    /// <summary>
    /// KeyValues stays null until assigned, and being a list rather than a dictionary it keeps
    /// order and allows repeated keys.
    /// </summary>
    public class APIRequestKeyValue : APIInitialRequests
    {
        public APIRequestKeyValue()
        {
        }
        public int Id { get; set; }
        public List<System.Collections.Generic.KeyValuePair<string,string>> KeyValues { get; set; }
    }
    public class APIRequestCursos : APIRequestsLogged
    {
        public APIRequestCursos()
        {
        }
        public int IdCarrera { get; set; }

    }
    public class APIRequestPreinscription : APIRequestsLogged
    {
        public APIRequestPreinscription()
        {
        }
        public int IdCurso { get; set; }
    }
    public class APIRequestUserUpdate : APIRequestsLogged
    {
        public APIRequestUserUpdate()
        {
        }
        public USUARIO Usuario { get; set; }
    }
    public class APIRequestQueryMails : APIRequestsLogged
    {
        public APIRequestQueryMails()
        {
        }
        public FiltroMails FiltroId { get; set; }
        public int CantFilas { get; set; }
        public string TextoABuscar { get; set; }
        public int IdMsgCorreo { get; set; }
    }
    public class APISendInternalMail : APIRequestsLogged
    {
        public APISendInternalMail()
        {
        }
        public CorreoResult Correo { get; set; }
    }
    /// <summary>
    /// A single Readed flag applies to every id in IdMsgsCorreo.
    /// </summary>
    public class APIRequestEmailSetReaded : APIRequestsLogged
    {
        public APIRequestEmailSetReaded()
        {
        }
        public int[] IdMsgsCorreo { get; set; }
        public bool Readed { get; set; }
    }
    public class APIRequestClases : APIRequestsLogged
    {
        public APIRequestClases()
        {
        }
        public int IdModulo { get; set; }
    }
    public class APIRequestEvento : APIRequestsLogged
    {
        public APIRequestEvento()
        {
        }
        public int IdEvento { get; set; }
    }
    public class APIRequestPayment : APIRequestsLogged
    {
        public APIRequestPayment()
        {
        }
        public PayViewModel Payment { get; set; }
    }
    public class APIRequestCobranza : APIRequestsLogged
    {
        public APIRequestCobranza()
        {
        }
        public int IdCobranza { get; set; }
    }
    public class APIRequestVideoConferencias : APIRequestsLogged
    {
        public APIRequestVideoConferencias()
        {
        }
        public int IdModulo { get; set; }
    }

    public class APIRequestCursoDetail : APIRequestsLogged
    {
        public APIRequestCursoDetail()
        {
        }
        public int IdCurso { get; set; }

    }
    public class APIRequestGrades : APIRequestsLogged
    {
        public APIRequestGrades()
        {
        }
        public bool SolicitudLista { get; set; }
        public int IdAlumnoAula { get; set; }

    }
    /// <summary>
    /// Sends the whole grade view model; the matching delete request identifies the grade by a
    /// Clave string instead.
    /// </summary>
    public class APIRequestGradesAddorUpd : APIRequestsLogged
    {
        public APIRequestGradesAddorUpd()
        {
        }
        public NuevaNotaViewModel NotaDetallada { get; set; }
    }
    /// <summary>
    /// Deletion is keyed only by Clave, whereas APIRequestHoraPresencialDelete sends both an int id
    /// and a Clave.
    /// </summary>
    public class APIRequestGradesDelete : APIRequestsLogged
    {
        public APIRequestGradesDelete()
        {
        }
        public string Clave { get; set; }
    }
    public class APIRequestHorasPresenciales : APIRequestsLogged
    {
        public APIRequestHorasPresenciales()
        {
        }
        public int IdAlumnoAula { get; set; }
        public int IdHoraPresencial { get; set; }
    }
    public class APIRequestHorasPresencialesAddorUpd : APIRequestsLogged
    {
        public APIRequestHorasPresencialesAddorUpd()
        {
        }
        public NuevaHoraPresencialViewModel HoraPresencial { get; set; }
    }
    public class APIRequestHoraPresencialDelete : APIRequestsLogged
    {
        public APIRequestHoraPresencialDelete()
        {
        }
        public int IdHoraPresencial { get; set; }
        public string Clave { get; set; }
    }
    /// <summary>
    /// DiasAtrasConfirmadas is a day count that is 0 when not set.
    /// </summary>
    public class APIRequestGradesStatus : APIRequestsLogged
    {
        public APIRequestGradesStatus()
        {
        }
        public EstadosNota IdEstadoNota { get; set; }
        public int DiasAtrasConfirmadas { get; set; }
    }
    /// <summary>
    /// Every id in IdsAlumnoNota gets the one IdEstadoNota; this list is independent of the single
    /// IdAlumnoNota inherited from APIRequestsLogged.
    /// </summary>
    public class APIRequestGradesStatusChange : APIRequestsLogged
    {
        public APIRequestGradesStatusChange()
        {
        }
        public List<int> IdsAlumnoNota { get; set; }
        public EstadosNota IdEstadoNota { get; set; }
    }
    /// <summary>
    /// Uses the same IdAlumnoAula and IdExamen pair as APIRequestEvaluationsSave, with TipoConsulta
    /// choosing the query in place of answers.
    /// </summary>
    public class APIRequestEvaluations : APIRequestsLogged
    {
        public APIRequestEvaluations()
        {
        }

        public int IdAlumnoAula { get; set; }

        public int IdExamen { get; set; }

        public TipoConsultaEvaluacion TipoConsulta { get; set; }


    }
    public class APIRequestEvaluationsSave : APIRequestsLogged
    {
        public APIRequestEvaluationsSave()
        {
        }
        public int IdAlumnoAula { get; set; }

        public int IdExamen { get; set; }
        /// <summary>
        /// Uses the same EstructuraNivelPregunta type that EvaluationsAPIResponses returns in
        /// Estructura.
        /// </summary>
        public EstructuraNivelPregunta respuestas { get; set; }

        public TipoAccionEvaluacion TipoAccion { get; set; }
    }

    
}

/*
 * Holds app-wide settings as static values: the service base address and the paths and controller
 * names used with it, fixed limits and keys, the language list and the list of grade states. Most
 * values are fixed once, during static initialization in declaration order; InfoPage and
 * GetEstadosNota compute a fresh result on each call instead.
 */
using SysaDex.Portable.Models;
using System.Collections.Generic;

namespace SysaDex.Portable.Helpers
{
    public class Constants
    {
        /// <summary>
        /// Like the other fields here it is static readonly rather than const, so assemblies that
        /// read it pick up a changed value without being recompiled.
        /// </summary>
        public static readonly int MAX_API_CALL_TIME = 120000;

        /// <summary>
        /// Other values here are built from this one; keep it without a trailing slash, since paths
        /// are appended starting with "/". The setting SYSADEX_BASE_ADDRESS (an environment
        /// variable) points it at another Web API, such as one on this machine.
        /// </summary>
        public static readonly string BaseAddressService = System.Environment.GetEnvironmentVariable("SYSADEX_BASE_ADDRESS") ?? "https://www.elearning.example";
        /// <summary>
        /// Starts and ends with a slash, so a controller name below can follow it directly with no
        /// separator added.
        /// </summary>
        public static readonly string APIRelative = "/cv/API/";
        /// <summary>
        /// The [cult] marker is not a usable path on its own; InfoPage replaces it before use.
        /// </summary>
        private static readonly string _InfoPage = "/[cult]/mobile.html";
        public static string InfoPage
        {
            // Uses the first two characters of the session culture, so "es-AR" gives
            // "/es/mobile.html" after the base address; a culture shorter than two characters
            // makes Substring throw.
            get { return BaseAddressService + _InfoPage.Replace("[cult]", SessionMobile.Current.Culture.Substring(0, 2)); }
        }
        /// <summary>
        /// Absolute and independent of BaseAddressService, so overriding the base address does not
        /// move it; the value to check is appended after the trailing "c=".
        /// </summary>
        public static readonly string URLVerifyDegreeQuery = "https://www.elearning.example/CV/Tools/verifydegree?c=";
        public static readonly string LoginController = "Login";
        public static readonly string MenuController = "Menu";
        public static readonly string DocumentsController = "Files";
        public static readonly string SchedulerController = "Scheduler";
        public static readonly string AulasActivasController = "Aulas";
        public static readonly string GradesController = "Grades";
        public static readonly string DeviceController = "Device";
        public static readonly string ErrorLogController = "ErrorLog";
        public static readonly string NewsController = "News";
        public static readonly string StudentController = "Student";
        public static readonly string StudentTablesController = "StudentTables";
        public static readonly string EMailController = "EMail";
        public static readonly string EMail2Controller = "EMail2";
        public static readonly string EMailTablesController = "EMailTables";
        public static readonly string UserExistController = "UserExist";
        public static readonly string ImageController = "Image";
        public static readonly string PreinscriptionController = "Preinscription";
        public static readonly string UserController = "User";
        public static readonly string ForgotMyPassController = "ForgotMyPass";
        public static readonly string CurseController = "Curse";
        public static readonly string BillBoardController = "BillBoard";
        public static readonly string ClassRoomsController = "ClassRooms";
        public static readonly string PaymentsController = "Payments";
        public static readonly string ToolsController = "Tools";
        public static readonly string VideoConferenceController = "VideoConference";
        public static readonly string ClassRoomsAdminController = "ClassRoomsAdmin";
        public static readonly string GradesAdminController = "GradesAdmin";
        public static readonly string GradesStatusController = "GradesStatus";
        public static readonly string EvaluationsController = "Evaluation";
        public static readonly string PresentialHoursController = "PresentialHours";

        public static readonly string API_KEY_APP = "<API_KEY_APP>";
        public static readonly int MAX_MAILS = 99;
        public static readonly int MAX_DIAS_ATRAS_NOTAS_CONFIRMADAS = 30;

        /// <summary>
        /// The same list instance is returned on every read, so a caller that adds or removes
        /// entries changes it for the whole app; Ids are 0, 1 and 2 in list order.
        /// </summary>
        private static readonly List<DataListBox> _idiomas = new List<DataListBox>() { new DataListBox() { Id = 0, Nombre = "Español" }, new DataListBox() { Id = 1, Nombre = "English" }, new DataListBox() { Id = 2, Nombre = "Portugues" } };
        public static List<DataListBox> Idiomas
        {
            get { return _idiomas; }
        }

        /// <summary>
        /// Builds a new list on each call from EstadosNota: Id is the member's numeric value and
        /// Nombre its identifier text, so renaming an enum member changes the shown name.
        /// </summary>
        public static List<DataListBox> GetEstadosNota()
        {
            return new List<DataListBox>() {
                new DataListBox(){ Id = (int)EstadosNota.Pendiente, Nombre = EstadosNota.Pendiente.ToString()},
                new DataListBox(){ Id = (int)EstadosNota.Confirmada, Nombre = EstadosNota.Confirmada.ToString() },
                new DataListBox(){ Id = (int)EstadosNota.Rechazada, Nombre = EstadosNota.Rechazada.ToString() },
            };
        }

        /// <summary>
        /// Computed once, from BaseAddressService, while the type initializes; static initializers
        /// run in text order, so moving this above BaseAddressService would join a null base and
        /// leave just "/CV/upload/".
        /// </summary>
        public static readonly string UrlUploadFiles = BaseAddressService + "/CV/upload/";
        public static readonly string AppFolder = "CVAMobile";

        public static readonly string DocsFolder = @"d:\WebSites\elearning.example\Home\public_html";

        public static readonly string K_KEY_ENC = "<ENCRYPTION_KEY>";
        public static readonly int K_NACIONAL = 9;
        /// <summary>
        /// Composite format string: string.Format(K_INFO_MICRO_DEFAULT, 3) gives "3 items".
        /// </summary>
        public static readonly string K_INFO_MICRO_DEFAULT = "{0} items";
        public static readonly int K_DEFAULT_FORMACOBRANZA = 2;
    }
}

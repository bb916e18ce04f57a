/*
 * Wraps each server operation of the app in a static async method that first asks
 * NetworkCheck.IsInternet whether a connection exists. When it does, the request object goes to
 * CVAClientService. Most calls use PostAPIResponse, GetAPIResponse or PutAPIResponse with a
 * controller constant from Constants and an action name. Two calls use dedicated upload and mail
 * methods. When there is no connection, the method builds a response of the expected type whose
 * Error is "ERROR_CONEXION_INTERNET" and whose ErrorType is ErrorType.Internet. Each generic call
 * gets a fresh cancellation token from GetToken, and the class holds no fields, so no state is
 * shared between calls.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Services;
using System;
using System.Threading.Tasks;

namespace SysaDex.Portable.DataManagers
{
    /// <summary>
    /// Se encarga del acceso a la Web API
    /// </summary>
    public static class AppDataManager
    {

        #region LoginController

        /// <summary>
        /// Mètodo de login.
        /// </summary>
        public static async Task<LoginAPIResponse> DoLogin(LoginRequest loginvalues)
        {
            // Starts as null, but both branches below assign it. The returned value is therefore
            // either the object the service returned or the offline stub built in this method, and
            // the null initializer never reaches the caller from here.
            LoginAPIResponse response = null;

            // Connectivity is checked once, before anything else. If the connection drops after
            // this check, no offline stub is produced, and the outcome is whatever
            // CVAClientService does with the failed request.
            if (NetworkCheck.IsInternet())
            {
                // Sends the login values with POST to the login controller under the action
                // "DoLogin". GetToken() is evaluated as an argument here, so its countdown starts
                // just before the service call, not when DoLogin was entered. The action name is a
                // literal, so renaming this C# method does not change what is sent.
                response = await CVAClientService.PostAPIResponse<LoginAPIResponse>(loginvalues, GetToken(), Constants.LoginController, "DoLogin");
            }
            else
            {
                // Offline stub: only Error and ErrorType are set, and every other member keeps its
                // default. Callers should test ErrorType against ErrorType.Internet before reading
                // data. Every method in this class uses the same pair, so a caller can handle the
                // offline case the same way everywhere.
                response = new LoginAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Método que cierra cualquier session que tenga el device en otro lado
        /// </summary>
        /// <returns>CloseSessionAPIResponse</returns>
        public static async Task<CloseSessionAPIResponse> CloseSession(APIRequestsLogged request)
        {
            CloseSessionAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Uses GET on the same login controller as DoLogin, which uses POST, so these two
                // calls differ in verb as well as action name. The APIRequestsLogged object is
                // passed whole to GetAPIResponse.
                response = await CVAClientService.GetAPIResponse<CloseSessionAPIResponse>(request, GetToken(), Constants.LoginController, "CloseSession");
            }
            else
            {
                // Offline, no close request is sent at all, so nothing on the server side is
                // affected by this call. The caller has to repeat it once a connection is back.
                response = new CloseSessionAPIResponse() { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region StudentController

        /// <summary>
        /// Guarda la estudiante creado desde la app.
        /// </summary>
        /// <param name="request">Estudiante</param>
        public static async Task<StudentOperationAPIResponse> AddStudent(APIRequestStudentAdd request)
        {
            StudentOperationAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Creation goes by POST to Constants.StudentController, while UpdStudent below
                // uses PUT on the same controller. Both return StudentOperationAPIResponse, so one
                // result handler can serve both.
                response = await CVAClientService.PostAPIResponse<StudentOperationAPIResponse>(request, GetToken(), Constants.StudentController, "AddStudent");
            }
            else
            {
                response = new StudentOperationAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Actualiza el estudiante desde la app.
        /// </summary>
        /// <param name="request">Estudiante</param>
        public static async Task<StudentOperationAPIResponse> UpdStudent(APIRequestStudentUpdate request)
        {
            StudentOperationAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // PUT with the update request. The offline stub has the same type as in
                // AddStudent, so a caller sees the same offline shape for create and update.
                response = await CVAClientService.PutAPIResponse<StudentOperationAPIResponse>(request, GetToken(), Constants.StudentController, "UpdStudent");
            }
            else
            {
                response = new StudentOperationAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Actualiza los datos del usuario
        /// </summary>
        /// <param name="request">Parámetros de usuario</param>
        /// <returns>Respuesta</returns>
        public static async Task<UserAPIResponse> UpdUser(APIRequestUserUpdate request)
        {
            UserAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Although it sits in the student region, this call targets
                // Constants.UserController with PUT. GetUser further down reads from the same
                // controller with GET and returns the same UserAPIResponse type.
                response = await CVAClientService.PutAPIResponse<UserAPIResponse>(request, GetToken(), Constants.UserController, "UpdUser");
            }
            else
            {
                response = new UserAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Sube la foto al servidor
        /// </summary>
        /// <param name="request">Parámetros de usuario</param>
        /// <returns>Respuesta</returns>
        public static async Task<ImageUploadAPIResponse> UploadImage(APIRequestImage request, String fotopathlocal)
        {
            ImageUploadAPIResponse response = null;
            // The local path is neither checked nor opened here. It is passed on only when a
            // connection exists, so an offline call never touches the file through this method.
            if (NetworkCheck.IsInternet())
            {
                // Goes through CVAClientService.UploadFoto with the request and the local file
                // path instead of the generic helpers. No token from GetToken is passed, so this
                // class sets no time limit for the upload.
                response = await CVAClientService.UploadFoto(request, fotopathlocal);
            }
            else
            {
                response = new ImageUploadAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Envia un email interno, ya utilizando su archivo adjunto.
        /// </summary>
        /// <param name="request">APISendInternalMail / Request del email</param>
        /// <param name="fotopathlocal">string / El path del archivo</param>
        /// <returns>SendInternalMailAPIResponse</returns>
        public static async Task<SendInternalMailAPIResponse> SendInternalMail(APISendInternalMail request, String fotopathlocal)
        {
            SendInternalMailAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Like UploadImage, this call uses a dedicated service method that takes the local
                // attachment path. It receives no cancellation token from this class, unlike
                // SendMailFromServer, which goes through the generic GET helper with a GetToken
                // limit.
                response = await CVAClientService.SendInternailMail(request, fotopathlocal);
            }
            else
            {
                response = new SendInternalMailAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Método que comprueba si un usuario existe
        /// </summary>
        /// <returns>Objeto response asíncrono</returns>
        public static async Task<KeyBoolAPIResponse> UserExist(APIRequestKeyValue request)
        {
            KeyBoolAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // POSTs the key/value request to Constants.UserExistController, a constant
                // separate from UserController. The offline stub sets only Error and ErrorType, so
                // check ErrorType before reading any existence result from a KeyBoolAPIResponse.
                response = await CVAClientService.PostAPIResponse<KeyBoolAPIResponse>(request, GetToken(), Constants.UserExistController,"UserExist");
            }
            else
            {
                response = new KeyBoolAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }

            return response;
        }

        /// <summary>
        /// Método que solicita la recuperación de la contraseña
        /// </summary>
        /// <returns>Objeto response asíncrono</returns>
        public static async Task<ProcessCompleteAPIResponse> ForgotMyPass(APIRequestKeyValue request)
        {
            ProcessCompleteAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // Takes the same APIRequestKeyValue type as UserExist but posts to
                // Constants.ForgotMyPassController. The ProcessCompleteAPIResponse result type is
                // shared with SendMailFromServer, SetEMailReaded, DeleteNota and
                // DeleteHoraPresencial.
                response = await CVAClientService.PostAPIResponse<ProcessCompleteAPIResponse>(request, GetToken(), Constants.ForgotMyPassController,"ForgotMyPass");
            }
            else
            {
                // Offline, nothing is queued for later, here or in any other method of this class.
                // The stub is returned at once, and the caller must repeat the call once
                // connected.
                response = new ProcessCompleteAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }

            return response;
        }
        #endregion

        #region ErrorLogController

        /// <summary>
        /// Método que registra un error en el servidor.
        /// </summary>
        /// <param name="err">Parámetros del error</param>
        /// <returns>Objeto response asíncrono</returns>
        public static async Task<ErrorLogAPIResponse> SaveErrorLog(APIRequestErrorLog err)
        {
            ErrorLogAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // Error reports depend on connectivity too. Offline, this returns the stub and
                // nothing here stores the APIRequestErrorLog, so the report is lost unless the
                // caller keeps it.
                response = await CVAClientService.PostAPIResponse<ErrorLogAPIResponse>(err, GetToken(), Constants.ErrorLogController, "SaveErrorLog");
            }
            else
            {
                response = new ErrorLogAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region PreinscriptionController

        /// <summary>
        /// Método que crea una preinscription
        /// </summary>
        /// <param name="request">Parámetros del preinscription</param>
        /// <returns>Objeto response asíncrono</returns>
        public static async Task<PreinscriptionAPIResponse> DoPreinscription(APIRequestPreinscription request)
        {
            PreinscriptionAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // POSTs the preinscription to Constants.PreinscriptionController. GetCarreras, in
                // the Email region, reads from this same controller with GET.
                response = await CVAClientService.PostAPIResponse<PreinscriptionAPIResponse>(request, GetToken(), Constants.PreinscriptionController, "DoPreinscription");
            }
            else
            {
                response = new PreinscriptionAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region MenuController

        /// <summary>
        /// Retorna el menú del usuario
        /// </summary>
        /// <returns>MenuAPIResponse</returns>
        public static async Task<MenuAPIResponse> GetMenu(MenuAPIRequest request)
        {
            MenuAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // Fetched with GET under the action "GetMenu". As with the POST and PUT helpers,
                // the whole request object, the token and the controller constant are handed over
                // in one call.
                response = await CVAClientService.GetAPIResponse<MenuAPIResponse>(request, GetToken(), Constants.MenuController, "GetMenu");
            }
            else
            {
                response = new MenuAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region DocumentsController

        /// <summary>
        /// Retorna y ademas descarga los documentos según el módulo.
        /// </summary>
        /// <param name="request">DocumentsAPIRequest</param>
        /// <returns>DocumentsAPIResponse</returns>
        public static async Task<DocumentsAPIResponse> GetDocuments(DocumentsAPIRequest request)
        {
            DocumentsAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.DocumentsController. This method itself performs a single
                // awaited GetAPIResponse call and returns its result without looking at it.
                response = await CVAClientService.GetAPIResponse<DocumentsAPIResponse>(request, GetToken(), Constants.DocumentsController, "GetDocuments");
            }
            else
            {
                response = new DocumentsAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region SchedulerController

        /// <summary>
        /// Retorna las asistencias del dia de un alumno.
        /// </summary>
        /// <param name="request">SchedulerAPIRequest</param>
        /// <returns>SchedulerAPIResponse</returns>
        public static async Task<SchedulerAPIResponse> GetScheduler(SchedulerAPIRequest request)
        {
            SchedulerAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.SchedulerController with SchedulerAPIRequest. Offline, the stub
                // carries no schedule data, so an offline result should not be read as a day with
                // no entries.
                response = await CVAClientService.GetAPIResponse<SchedulerAPIResponse>(request, GetToken(), Constants.SchedulerController, "GetScheduler");
            }
            else
            {
                response = new SchedulerAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region GradesController

        /// <summary>
        /// Retorna el id y la descripción o la inicial de la calificación final del alumno.
        /// </summary>
        /// <returns>GradesAPIResponse</returns>
        public static async Task<GradesAPIResponse> GetGrades(GradesAPIRequest request)
        {
            GradesAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET with GradesAPIRequest to the grades controller. GetGradeDetail below uses
                // the same controller but sends APIRequestsLogged with POST.
                response = await CVAClientService.GetAPIResponse<GradesAPIResponse>(request, GetToken(), Constants.GradesController, "GetGrades");
            }
            else
            {
                response = new GradesAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Retorna el detalle de las calificaciones del alumno.
        /// </summary>
        /// <returns>GradesDetailAPIResponse</returns>
        public static async Task<GradesDetailAPIResponse> GetGradeDetail(APIRequestsLogged request)
        {
            GradesDetailAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // Sent with POST, not GET, to Constants.GradesController under "GetGradeDetail".
                // The verb chosen here is the one the server receives, so it must match the server
                // action if either side changes.
                response = await CVAClientService.PostAPIResponse<GradesDetailAPIResponse>(request, GetToken(), Constants.GradesController, "GetGradeDetail");
            }
            else
            {
                response = new GradesDetailAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region GradesStatus

        /// <summary>
        /// Lista los estados de cada nota de cada estudiante.
        /// </summary>
        public static async Task<GradesStatusAPIResponse> GetGradesStatus(APIRequestGradesStatus request)
        {
            GradesStatusAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // Reads statuses with GET from Constants.GradesStatusController. SetGradesStatus,
                // in a second region with the same name further down, writes to the same
                // controller with POST.
                response = await CVAClientService.GetAPIResponse<GradesStatusAPIResponse>(request, GetToken(), Constants.GradesStatusController, "GetGradesStatus");
            }
            else
            {
                response = new GradesStatusAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region EvaluationsController
        

        /// <summary>
        /// Obtiene evaluaciones pendientes del curso.
        /// </summary>
        /// <param name="request">APIRequestEvaluations</param>
        /// <returns>EvaluationsAPIResponses</returns>
        public static async Task<EvaluationsAPIResponses> GetEvaluationsPending(APIRequestEvaluations request)
        {
            EvaluationsAPIResponses response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET with APIRequestEvaluations to Constants.EvaluationsController. SaveExamen,
                // in the EvaluacionesController region, posts to the same controller constant.
                response = await CVAClientService.GetAPIResponse<EvaluationsAPIResponses>(request, GetToken(), Constants.EvaluationsController, "GetEvaluationsPending");
            }
            else
            {
                response = new EvaluationsAPIResponses { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region AulasActivasController

        /// <summary>
        /// Obtiene las aulas activas dependiendo del tipo del perfil que esto llegando.
        /// </summary>
        /// <returns>AulasActivasAPIResponse / Datos de la clase / Error / ErrorTipo.</returns>
        public static async Task<AulasActivasAPIResponse> GetAulasActivas(AulasActivasAPIRequest request)
        {
            AulasActivasAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET with the AulasActivasAPIRequest passed whole. No profile branching happens
                // in this method, so which classrooms come back depends only on the request
                // contents and the service.
                response = await CVAClientService.GetAPIResponse<AulasActivasAPIResponse>(request, GetToken(), Constants.AulasActivasController, "GetAulasActivas");
            }
            else
            {
                response = new AulasActivasAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet};
            }
            return response;
        }

        /// <summary>
        /// Obtiene el id del dispositivo.
        /// </summary>
        /// <returns>APIResponseDevice</returns>
        public static async Task<APIResponseDevice> GetDeviceId(APIRequestDevice request)
        {
            APIResponseDevice response = null;

            if (NetworkCheck.IsInternet())
            {
                // Although it sits in the active-classrooms region, this call goes to
                // Constants.DeviceController with GET. Offline, no id can be obtained, so callers
                // that need one must handle the Internet error type.
                response = await CVAClientService.GetAPIResponse<APIResponseDevice>(request, GetToken(), Constants.DeviceController, "GetDeviceId");
            }
            else
            {
                response = new APIResponseDevice { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region NewsController

        /// <summary>
        /// Lista las noticias respectivas.
        /// </summary>
        public static async Task<NewsAPIReponse> GetNews(NewsAPIRequest request)
        {
            NewsAPIReponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET with NewsAPIRequest to Constants.NewsController under "GetNews".
                // GetNewsDetail below sends the same request type to the same controller.
                response = await CVAClientService.GetAPIResponse<NewsAPIReponse>(request, GetToken(), Constants.NewsController, "GetNews");
            }
            else
            {
                response = new NewsAPIReponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Sends the same NewsAPIRequest type as GetNews, but with POST instead of GET, under the
        /// action "GetNewsDetail" on the news controller, and returns NewsDetailApiResponse.
        /// </summary>
        public static async Task<NewsDetailApiResponse> GetNewsDetail(NewsAPIRequest request)
        {
            NewsDetailApiResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                response = await CVAClientService.PostAPIResponse<NewsDetailApiResponse>(request, GetToken(), Constants.NewsController, "GetNewsDetail");
            }
            else
            {
                response = new NewsDetailApiResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region StudentTablesController

        /// <summary>
        /// Lista las tablas de perfíl del alumno.
        /// </summary>
        public static async Task<StudentTablesAPIReponse> GetStudentTables(StudentTablesAPIRequest request)
        {
            StudentTablesAPIReponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.StudentTablesController. Like every method here, it returns the
                // service's result unchanged, with no check on its Error field.
                response = await CVAClientService.GetAPIResponse<StudentTablesAPIReponse>(request, GetToken(), Constants.StudentTablesController, "GetStudentTables");
            }
            else
            {
                response = new StudentTablesAPIReponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region CurseController

            /// <summary>
            /// GET with the logged-in request to Constants.CurseController under "GetCurseDetail".
            /// GetMisCursos and GetCursoMasDatos reach the same controller constant with POST and
            /// PUT.
            /// </summary>
            public static async Task<CurseDetailAPIResponse> GetCurseDetail(APIRequestsLogged request)
            {
                CurseDetailAPIResponse response = null;

                if (NetworkCheck.IsInternet())
                {
                    response = await CVAClientService.GetAPIResponse<CurseDetailAPIResponse>(request, GetToken(), Constants.CurseController, "GetCurseDetail");
                }
                else
                {
                    response = new CurseDetailAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
                }
                return response;
            }

        #endregion

        #region BillBoardController
   
        /// <summary>
        /// Se encarga de listar las respectivas caratulas.
        /// </summary>
        public static async Task<BillBoardAPIResponse> GetBillBoard(APIRequestsLogged request)
        {
            BillBoardAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.BillBoardController with only the APIRequestsLogged object. No
                // filtering or sorting of the listed items happens in this method.
                response = await CVAClientService.GetAPIResponse<BillBoardAPIResponse>(request, GetToken(), Constants.BillBoardController, "GetBillBoard");
            }
            else
            {
                response = new BillBoardAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region Email
        ///<summary>
        ///Se encarga de obtener los mails de un Email.
        ///<returns>MailsTablesAPIResponse</returns>
        ///</summary>
        public static async Task<MailsTablesAPIResponse> GetEMailTables(APIRequestsLogged request)
        {
            MailsTablesAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.EMailTablesController. This constant is separate from
                // EMailController, which GetEMails and SendMailFromServer use, and from
                // EMail2Controller, which SetEMailReaded uses.
                response = await CVAClientService.GetAPIResponse<MailsTablesAPIResponse>(request, GetToken(), Constants.EMailTablesController, "GetEMailTables");
            }
            else
            {
                response = new MailsTablesAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        ///<summary>
        ///retorna el primer mail de la lista. 
        ///<returns>MailsAPIResponse</returns>
        ///</summary>
        public static async Task<MailsAPIResponse> GetEMails(APIRequestQueryMails request)
        {
            MailsAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POSTs an APIRequestQueryMails to Constants.EMailController. No narrowing of the
                // result happens in this method: the service's response is returned as is.
                response = await CVAClientService.PostAPIResponse<MailsAPIResponse>(request, GetToken(), Constants.EMailController, "GetEMails");
            }
            else
            {
                response = new MailsAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        ///<summary>
        ///retorna el estudiante con el idestudiante indicado.
        ///<returns>StudentAPIResponse</returns>
        ///</summary>
        public static async Task<StudentAPIResponse> GetStudent(StudentAPIRequest request)
        {
            StudentAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Sits in the Email region but goes with GET to Constants.StudentController, the
                // controller AddStudent and UpdStudent use with POST and PUT.
                response = await CVAClientService.GetAPIResponse<StudentAPIResponse>(request, GetToken(), Constants.StudentController, "GetStudent");
            }
            else
            {
                response = new StudentAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }        

        ///<summary>
        /// Lista las carreras que se ha inscrito un Alumno.
        ///<returns>CarrerasAPIResponse</returns>
        ///</summary>
        public static async Task<CarrerasAPIResponse> GetCarreras(APIRequestsLogged request)
        {
            CarrerasAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Careers are read with GET from Constants.PreinscriptionController, the same
                // controller DoPreinscription posts to, under the action "GetCarreras".
                response = await CVAClientService.GetAPIResponse<CarrerasAPIResponse>(request, GetToken(), Constants.PreinscriptionController, "GetCarreras");
            }
            else
            {
                response = new CarrerasAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Passes an APIRequestSendEmail with GET to Constants.EMailController under
        /// "SendMailFromServer". Unlike SendInternalMail, no local attachment path is involved, and
        /// the call carries a GetToken time limit. Offline, the same ProcessCompleteAPIResponse
        /// stub is returned and nothing is sent.
        /// </summary>
        public static async Task<ProcessCompleteAPIResponse> SendMailFromServer(APIRequestSendEmail request)
        {
            ProcessCompleteAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                response = await CVAClientService.GetAPIResponse<ProcessCompleteAPIResponse>(request, GetToken(), Constants.EMailController, "SendMailFromServer");
            }
            else
            {
                response = new ProcessCompleteAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Reads user data with GET from Constants.UserController, the controller UpdUser writes to
        /// with PUT. Both return UserAPIResponse, so the same offline stub shape appears for
        /// reading and updating.
        /// </summary>
        public static async Task<UserAPIResponse> GetUser(APIRequestsLogged request)
        {
            UserAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                response = await CVAClientService.GetAPIResponse<UserAPIResponse>(request, GetToken(), Constants.UserController, "GetUser");
            }
            else
            {
                response = new UserAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Posts an APIRequestEmailSetReaded to Constants.EMail2Controller, a different constant
        /// from the EMailController that GetEMails and SendMailFromServer use, so changing one
        /// constant does not move this call.
        /// </summary>
        public static async Task<ProcessCompleteAPIResponse> SetEMailReaded(APIRequestEmailSetReaded request)
        {
            ProcessCompleteAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                response = await CVAClientService.PostAPIResponse<ProcessCompleteAPIResponse>(request, GetToken(), Constants.EMail2Controller, "SetEMailReaded");
            }
            else
            {
                response = new ProcessCompleteAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region ClassRoomsController

        /// <summary>
        /// Obtiene los módulos (modalidades) del alumno
        /// </summary>
        public static async Task<ModulosAPIResponse> GetModulos(APIRequestsLogged request)
        {
            ModulosAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET with the logged-in request to Constants.ClassRoomsController. The other two
                // methods in this region reach the same controller with POST and PUT.
                response = await CVAClientService.GetAPIResponse<ModulosAPIResponse>(request, GetToken(), Constants.ClassRoomsController, "GetModulos");
            }
            else
            {
                response = new ModulosAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Obtiene las clases por aula y modulo
        /// </summary>
        public static async Task<ClasesAPIResponse> GetClasesPorAulayModulo(APIRequestClases request)
        {
            ClasesAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POST with APIRequestClases to the classrooms controller under
                // "GetClasesPorAulayModulo". The aula and modulo selection travels inside the
                // request object, not as separate arguments.
                response = await CVAClientService.PostAPIResponse<ClasesAPIResponse>(request, GetToken(), Constants.ClassRoomsController, "GetClasesPorAulayModulo");
            }
            else
            {
                response = new ClasesAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Obtiene una clase.
        /// </summary>
        public static async Task<EventoAPIResponse> GetClase(APIRequestEvento request)
        {
            EventoAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Fetches a single class with PUT on Constants.ClassRoomsController, passing the
                // APIRequestEvento to PutAPIResponse.
                response = await CVAClientService.PutAPIResponse<EventoAPIResponse>(request, GetToken(), Constants.ClassRoomsController, "GetClase");
            }
            else
            {
                response = new EventoAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region PaymentsController

        /// <summary>
        /// Obtiene registros pago cuenta - Cuentas para pagar.
        /// </summary>
        /// <returns>AccountAPIResponse</returns>
        public static async Task<AccountAPIResponse> GetDetalleCuentaAlumno(APIRequestsLogged request)
        {
            AccountAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET with the logged-in request to Constants.PaymentsController. The other
                // payment calls use POST (MakePay) and PUT (GetCobranza) on the same controller.
                response = await CVAClientService.GetAPIResponse<AccountAPIResponse>(request, GetToken(), Constants.PaymentsController, "GetDetalleCuentaAlumno");
            }
            else
            {
                response = new AccountAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }        

        /// <summary>
        /// Realiza el pago.
        /// </summary>
        /// <param name="request">APIRequestPayment</param>
        /// <returns>PaymentAPIResponse</returns>
        public static async Task<PaymentAPIResponse> MakePay(APIRequestPayment request)
        {
            PaymentAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Payment goes by POST with a GetToken time limit. This method makes one attempt
                // and never retries, and whether a payment was recorded after a cancelled or
                // failed call is not checked here. Confirming it is left to the caller, for
                // example through GetDetalleCuentaAlumno.
                response = await CVAClientService.PostAPIResponse<PaymentAPIResponse>(request, GetToken(), Constants.PaymentsController, "MakePay");
            }
            else
            {
                // Offline, no payment request is sent, and the stub carries only the Internet
                // error. It therefore says nothing about whether the server would have accepted
                // the payment.
                response = new PaymentAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Actualiza el estado de pago para un solo alumno.
        /// </summary>
        /// <param name="request">APIRequestCobranza</param>
        /// <returns>CobranzaAPIResponse</returns>
        public static async Task<CobranzaAPIResponse> GetCobranza(APIRequestCobranza request)
        {
            CobranzaAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Sent with PUT on Constants.PaymentsController under "GetCobranza", and returns
                // CobranzaAPIResponse.
                response = await CVAClientService.PutAPIResponse<CobranzaAPIResponse>(request, GetToken(), Constants.PaymentsController, "GetCobranza");
            }
            else
            {
                response = new CobranzaAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region ToolsController
        /// <summary>
        /// Obtiene el nombre, titulo, descripción y url de las herramientas de texo 
        /// </summary>
        /// <returns>ToolsAPIResponse, con la lista que contiene la URL de las herramientas</returns>
        public static async Task<ToolsAPIResponse> GetTools(APIRequestsLogged request)
        {
            ToolsAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.ToolsController with only the logged-in request. The tool list,
                // with its URLs, comes back inside ToolsAPIResponse exactly as the service returns
                // it.
                response = await CVAClientService.GetAPIResponse<ToolsAPIResponse>(request, GetToken(), Constants.ToolsController, "GetTools");
            }
            else
            {
                response = new ToolsAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region VideoConferenceController
        /// <summary>
        /// Retorna toda la video conferencias de un curso.
        /// </summary>
        public static async Task<VideoConferenciasAPIResponse> GetVideoConferences(APIRequestVideoConferencias request)
        {
            VideoConferenciasAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET with APIRequestVideoConferencias passed whole to
                // Constants.VideoConferenceController. Which course is meant is carried only
                // inside that request object.
                response = await CVAClientService.GetAPIResponse<VideoConferenciasAPIResponse>(request, GetToken(), Constants.VideoConferenceController, "GetVideoConferences");
            }
            else
            {
                response = new VideoConferenciasAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region CourseController

        /// <summary>
        /// Se encarga de listar los cursos.
        /// </summary>
        public static async Task<CursesAPIResponse> GetMisCursos(APIRequestsLogged request)
        {
            CursesAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POSTs the logged-in request to Constants.CurseController, the same constant used
                // by GetCurseDetail and GetCursoMasDatos, even though this region is named
                // CourseController.
                response = await CVAClientService.PostAPIResponse<CursesAPIResponse>(request, GetToken(), Constants.CurseController, "GetMisCursos");
            }
            else
            {
                response = new CursesAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Se encarga de listar los Datos del curso. Se hace el Put.
        /// </summary>
        public static async Task<CurseMasDatosAPIResponse> GetCursoMasDatos(APIRequestCursoDetail request)
        {
            CurseMasDatosAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // PUT with APIRequestCursoDetail on Constants.CurseController. Offline, it returns
                // a CurseMasDatosAPIResponse stub, not the CurseDetailAPIResponse type that
                // GetCurseDetail returns.
                response = await CVAClientService.PutAPIResponse<CurseMasDatosAPIResponse>(request, GetToken(), Constants.CurseController, "GetCursoMasDatos");
            }
            else
            {
                response = new CurseMasDatosAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region ClassRoomsAdminController

        /// <summary>
        /// Obtiene el listado de alumnos.
        /// </summary>
        public static async Task<StudentsAPIResponse> GetMisAlumnos(APIRequestsLogged request)
        {
            StudentsAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET to Constants.ClassRoomsAdminController. GetEstadisticasAlumnos, in a later
                // region with the same name, posts to the same controller.
                response = await CVAClientService.GetAPIResponse<StudentsAPIResponse>(request, GetToken(), Constants.ClassRoomsAdminController, "GetMisAlumnos");
            }
            else
            {
                response = new StudentsAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
        #endregion

        #region GradesAdminController

        /// <summary>
        /// Obtiene el id, descripcion del estado, detallle, detalledesc, nota y notadesc del alumno.
        /// </summary>
        public static async Task<GradesStudentAPIResponse> GetNotasParaCalificar(APIRequestGrades request)
        {
            GradesStudentAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // GET with APIRequestGrades to Constants.GradesAdminController, which also
                // receives SaveNota with POST and DeleteNota with PUT.
                response = await CVAClientService.GetAPIResponse<GradesStudentAPIResponse>(request, GetToken(), Constants.GradesAdminController, "GetNotasParaCalificar");
            }
            else
            {
                response = new GradesStudentAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Guarda los valores ingresados de la clase.
        /// </summary>
        public static async Task<GradesAddorUpdAPIResponse> SaveNota(APIRequestGradesAddorUpd request)
        {
            GradesAddorUpdAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // A single POST action, "SaveNota", serves the add-or-update request type. This
                // class has no separate update method for grades.
                response = await CVAClientService.PostAPIResponse<GradesAddorUpdAPIResponse>(request, GetToken(), Constants.GradesAdminController, "SaveNota");
            }
            else
            {
                response = new GradesAddorUpdAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region GradesStatus

        /// <summary>
        /// Actualiza los estados de cada nota de cada estudiante.
        /// </summary>
        public static async Task<GradesStatusChangedAPIResponse> SetGradesStatus(APIRequestGradesStatusChange request)
        {
            GradesStatusChangedAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POST with APIRequestGradesStatusChange to the same grades-status controller that
                // GetGradesStatus reads from with GET.
                response = await CVAClientService.PostAPIResponse<GradesStatusChangedAPIResponse>(request, GetToken(), Constants.GradesStatusController, "SetGradesStatus");
            }
            else
            {
                response = new GradesStatusChangedAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region GradesAdminController

        /// <summary>
        /// Elimina la nota del servidor.
        /// </summary>
        /// <returns>ProcessCompleteAPIResponse</returns>
        public static async Task<ProcessCompleteAPIResponse> DeleteNota(APIRequestGradesDelete request)
        {
            ProcessCompleteAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // Deletion uses PUT. No DELETE helper is called anywhere in this class, so every
                // delete here goes through PutAPIResponse.
                response = await CVAClientService.PutAPIResponse<ProcessCompleteAPIResponse>(request, GetToken(), Constants.GradesAdminController, "DeleteNota");
            }
            else
            {
                response = new ProcessCompleteAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region EvaluacionesController

        /// <summary>
        /// Guarda o actualizar la evaluación.
        /// </summary>
        /// <param name="request">APIRequestEvaluacionesSave.</param>
        /// <returns>EvaluacionesSaveAPIResponses / Id - Compañiero - Email  / Mensaje / Error.</returns>
        public static async Task<EvaluationsSaveAPIResponse> SaveExamen(APIRequestEvaluationsSave request)
        {
            EvaluationsSaveAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POSTs APIRequestEvaluationsSave to Constants.EvaluationsController under
                // "SaveExamen", the controller GetEvaluationsPending reads from with GET.
                response = await CVAClientService.PostAPIResponse<EvaluationsSaveAPIResponse>(request, GetToken(), Constants.EvaluationsController, "SaveExamen");
            }
            else
            {
                response = new EvaluationsSaveAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        #endregion

        #region HorasPresencialesController

        /// <summary>
        /// Lista las horas presenciales según el curso y módulo.
        /// </summary>
        /// <param name="request">Module (idmodulo), CurseID (idcurso).</param>
        /// <returns>HorasPresencialesApiRespose / ID - Lastname - Firstname - Document - Mail / Date - Módulo - Curso - Comnet / Mensaje / Error. </returns>
        public static async Task<HorasPresencialesAPIResponse> GetHorasPresenciales(APIRequestHorasPresenciales request)
        {
            HorasPresencialesAPIResponse response = null;

            if (NetworkCheck.IsInternet())
            {
                // GET with APIRequestHorasPresenciales to Constants.PresentialHoursController. The
                // region name and the constant name differ, so search by the constant when
                // following the route.
                response = await CVAClientService.GetAPIResponse<HorasPresencialesAPIResponse>(request, GetToken(), Constants.PresentialHoursController, "GetHorasPresenciales");
            }
            else
            {
                response = new HorasPresencialesAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }

        /// <summary>
        /// Guarda o actualizar la hora presencial.
        /// </summary>
        /// <param name="request">APIRequestHorasPresencialesAddorUpd.</param>
        /// <returns>HorasPresencialesAddorUpdAPIResponse / New-ID / Mensaje / Error.</returns>
        public static async Task<HorasPresencialesAddorUpdAPIResponse> SaveHoraPresencial(APIRequestHorasPresencialesAddorUpd request)
        {
            HorasPresencialesAddorUpdAPIResponse response = null;
            if (NetworkCheck.IsInternet())
            {
                // POST to Constants.PresentialHoursController. Like SaveNota, one action covers
                // both add and update, through the AddorUpd request type.
                response = await CVAClientService.PostAPIResponse<HorasPresencialesAddorUpdAPIResponse>(request, GetToken(), Constants.PresentialHoursController, "SaveHoraPresencial");
            }
            else
            {
                response = new HorasPresencialesAddorUpdAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
            }
            return response;
        }
            #endregion

            #region ClassRoomsAdminController

            /// <summary>
            /// Obtiene las estadisticas de los alumnos.
            /// </summary>
            public static async Task<EstadisticasAPIResponse> GetEstadisticasAlumnos(APIRequestsLogged request)
            {
                EstadisticasAPIResponse response = null;
                if (NetworkCheck.IsInternet())
                {
                    // POSTs the logged-in request to Constants.ClassRoomsAdminController, the
                    // controller GetMisAlumnos reads from with GET.
                    response = await CVAClientService.PostAPIResponse<EstadisticasAPIResponse>(request, GetToken(), Constants.ClassRoomsAdminController, "GetEstadisticasAlumnos");
                }
                else
                {
                    response = new EstadisticasAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
                }
                return response;
            }

            #endregion

            #region HorasPresencialesController

            /// <summary>
            /// Elimina una hora presencial.
            /// </summary>
            /// <param name="request">APIRequestHoraPresencialDelete</param>
            /// <returns>ProcessCompleteAPIResponse</returns>
            public static async Task<ProcessCompleteAPIResponse> DeleteHoraPresencial(APIRequestHoraPresencialDelete request)
            {
                ProcessCompleteAPIResponse response = null;
                if (NetworkCheck.IsInternet())
                {
                    // Deletion uses PUT, as in DeleteNota, on Constants.PresentialHoursController,
                    // and returns the shared ProcessCompleteAPIResponse type.
                    response = await CVAClientService.PutAPIResponse<ProcessCompleteAPIResponse>(request, GetToken(), Constants.PresentialHoursController, "DeleteHoraPresencial");
                }
                else
                {
                    response = new ProcessCompleteAPIResponse { Error = "ERROR_CONEXION_INTERNET", ErrorType = ErrorType.Internet };
                }
                return response;
            }
            #endregion

            #region Aux

            /// <summary>
            /// Builds a new CancellationTokenSource on every call, schedules it to cancel after
            /// Constants.MAX_API_CALL_TIME, and hands out only its token. The source stays local,
            /// so callers cannot cancel early or extend the limit. Every request gets its own
            /// deadline, and a slow call never shortens the next one.
            /// </summary>
            private static System.Threading.CancellationToken GetToken()
            {
                var cancellationToken = new System.Threading.CancellationTokenSource();
                // The countdown starts here, when the argument is evaluated. Any time the service
                // spends before or during the request counts against the same limit.
                cancellationToken.CancelAfter(Constants.MAX_API_CALL_TIME);
                return cancellationToken.Token;
            }

            #endregion
        }
}

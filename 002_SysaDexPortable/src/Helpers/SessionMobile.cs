using Newtonsoft.Json;
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Models;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// The user's session on this device. What a later start needs (language, entry count, login
    /// and its answer, the active classroom, quick entry) is kept in Preferences; the saved
    /// credentials in SecureStorage.
    /// </summary>
    public class SessionMobile : INotifyPropertyChanged
    {
        public static SessionMobile Current { get; } = new SessionMobile();

        private LoginAPIResponse _LoginInfo;
        private ImageSource _UserImage;
        private string _NovedadesTotalesDisplay;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Kept between starts
        public string Culture
        {
            get => Preferences.Get("culture", DefaultCulture());
            set => Preferences.Set("culture", value);
        }
        public int NroIngreso
        {
            get => Preferences.Get("nroingreso", 0);
            set => Preferences.Set("nroingreso", value);
        }
        public bool IngresoRapido
        {
            get => Preferences.Get("ingresorapido", false);
            set => Preferences.Set("ingresorapido", value);
        }
        public bool RememberMe
        {
            get => Preferences.Get("rememberme", false);
            private set => Preferences.Set("rememberme", value);
        }
        /// <summary>
        /// The last credentials used, for RememberMe and quick entry.
        /// </summary>
        public LoginRequest LoginRequest
        {
            get => Read<LoginRequest>(SecureStorage.GetAsync("loginrequest").GetAwaiter().GetResult());
            private set => SecureStorage.SetAsync("loginrequest", JsonConvert.SerializeObject(value)).GetAwaiter().GetResult();
        }
        /// <summary>
        /// The login answer; it stays after logging out, so the next start greets the user and may
        /// enter quickly.
        /// </summary>
        public LoginAPIResponse LoginInfo
        {
            get => _LoginInfo ?? (_LoginInfo = Read<LoginAPIResponse>(Preferences.Get("logininfo", null)));
            set
            {
                _LoginInfo = value;
                Preferences.Set("logininfo", value == null ? null : JsonConvert.SerializeObject(value));
                ClearImage();
            }
        }
        public int IdAulaActiva
        {
            get => Preferences.Get("idaulaactiva", 0);
            set
            {
                Preferences.Set("idaulaactiva", value);
                OnPropertyChanged(nameof(NombreAulaActiva));
                OnPropertyChanged();
            }
        }
        #endregion

        #region This start only
        public bool isLogged => LoginInfo?.Id > 0;
        public AulasActivasAPIResponse Aulas { get; private set; }
        public MenuAPIResponse Menu { get; private set; }
        public StudentTablesAPIReponse StudentTablesAPIResponse { get; set; }
        public string NovedadesTotalesDisplay
        {
            get => _NovedadesTotalesDisplay;
            set { _NovedadesTotalesDisplay = value; OnPropertyChanged(); }
        }
        public string AppVersion => VersionTracking.CurrentVersion;
        public string NombreAulaActiva => AulaActiva?.Nombre;
        public bool AulaActivaHabilitada => AulaActiva?.Habilitado == true;
        public ImageSource UserImage
        {
            get
            {
                var url = LoginInfo?.UrlFoto;
                if (_UserImage == null && !string.IsNullOrWhiteSpace(url))
                    _UserImage = ImageSource.FromUri(new Uri(url));
                return _UserImage;
            }
        }
        private AulaActiva AulaActiva => Aulas?.AulasActivas?.FirstOrDefault(a => a.IdAula == IdAulaActiva);
        #endregion

        /// <summary>
        /// Logs in, then loads the user's classrooms and menu. The answer stays in LoginInfo also
        /// when the login fails.
        /// </summary>
        public async Task Login(string nickOrEmail, string password, bool rememberMe)
        {
            var request = new LoginRequest { NickoEmail = nickOrEmail, Password = password, RememberMe = rememberMe, IdDevice = DeviceIdentifier.IdDevice };
            LoginRequest = request;
            RememberMe = rememberMe;
            LoginInfo = await AppDataManager.DoLogin(request);
            if (!isLogged)
                return;

            var aulasRequest = new AulasActivasAPIRequest();
            SetBasicRequest(aulasRequest);
            Aulas = await AppDataManager.GetAulasActivas(aulasRequest);
            if (Aulas.AulasActivas == null)
                Aulas.AulasActivas = new System.Collections.Generic.List<AulaActiva>();
            // The classroom of the last session stays active while the user still has it.
            if (AulaActiva == null)
                IdAulaActiva = Aulas.AulasActivas.Select(a => a.IdAula).FirstOrDefault();
            await LoadMenu();
        }

        public async Task<MenuAPIResponse> LoadMenu()
        {
            var request = new MenuAPIRequest();
            SetBasicRequest(request);
            var response = await AppDataManager.GetMenu(request);
            if (response.ErrorType == ErrorType.SinError)
                Menu = response;
            return response;
        }

        /// <summary>
        /// Fills the user, token, session and active classroom of a request.
        /// </summary>
        public void SetBasicRequest(APIRequestsLogged request)
        {
            var info = LoginInfo;
            request.AToken = info?.AToken;
            request.IdUsuario = info?.Id ?? 0;
            request.TipoUsuario = (TipoUsuarios)(info?.Tipo ?? 0);
            request.IdSesion = info?.IdSesion ?? 0;
            request.IdAulaActiva = IdAulaActiva;
        }

        /// <summary>
        /// Forgets the loaded photo, so the next read takes the user's current one.
        /// </summary>
        public void ClearImage()
        {
            _UserImage = null;
            OnPropertyChanged(nameof(UserImage));
        }

        private static string DefaultCulture()
        {
            var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return lang == "en" || lang == "pt" ? lang : "es";
        }

        private static T Read<T>(string json) where T : class
        {
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

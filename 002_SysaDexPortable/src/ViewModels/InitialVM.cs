/*
 * Backs the start screen by picking a welcome line and an intro text from the login stored in the
 * session. It offers commands to open the info page, register, or go to login, and on creation it
 * makes sure the device has a server-side id. The texts are set once in the constructor, so they
 * reflect the session as it was then. Device identification runs on the main thread after
 * construction and calls the server only while the stored device id is still 0.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using DMgr = SysaDex.Portable.DataManagers;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class InitialVM : ViewModelBase
    {
        public string _TextoBienvenida;
        private bool _isLogged;
        public string _TextoInicial;

        public string TextoBienvenida { get => _TextoBienvenida; set => SetProperty(ref _TextoBienvenida, value); }
        public string TextoInicial { get => _TextoInicial; set => SetProperty(ref _TextoInicial, value); }
        public string Culture
        {
            get
            {
                return SessionMobile.Current.Culture;
            }
        }
        public string AppVersion
        {
            get
            {
                return "Version: " + SessionMobile.Current.AppVersion;
            }
        }
        public bool isLogged
        {
            get
            {
                return _isLogged;
            }
        }
        public bool PrimerIngreso
        {
            get
            {
                // True only on the first recorded entry, that is, when NroIngreso is exactly 1.
                return SessionMobile.Current.NroIngreso == 1;
            }
        }
        public ICommand InfoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Browser.OpenAsync(Constants.InfoPage);
                });
            }
        }
        public ICommand RegisterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await NavHelper.NavigateToAsync(new NewUserV());
                });
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    if (NetworkCheck.IsInternet())
                    {
                        // Replacing MainPage with a new navigation stack rooted at the login view
                        // means back navigation cannot return here.
                        App.Current.MainPage = new NavigationPage(new LoginView());
                    }
                    else
                    {
                        // Without a connection the login page is never shown, and an Internet-type
                        // error is raised instead.
                        IsError = true;
                        this.Error = ErrorHandler.Create(ErrorType.Internet, "Error Internet", MyResourcesX.Resources.APP_ERROR_SIN_INTERNET);
                    }
                    IsBusy = false;
                });
            }
        }

        public InitialVM()
        {
            PropertyChanged += ViewModel_PropertyChanged;
            // With no stored login the anonymous first-time texts are used. Otherwise the greeting
            // appends the user's name and the intro text depends on the Tipo code.
            if (SessionMobile.Current.LoginInfo == null)
            {
                TextoBienvenida = MyResourcesX.Resources.BIENVENIDO;
                TextoInicial = MyResourcesX.Resources.APP_MENSAJE_INI_PRIMERA_VEZ_ANONIMO;
            }
            else
            {
                TextoBienvenida = MyResourcesX.Resources.BIENVENIDO + " " + (SessionMobile.Current.LoginInfo == null ? "" : SessionMobile.Current.LoginInfo.Nombre);
                // Codes 6, 5, 4, 2 and 3 each select a text, with 5 further split by
                // PrimerIngreso, and any other code leaves TextoInicial null.
                if (6 == SessionMobile.Current.LoginInfo.Tipo)
                {
                    TextoInicial = MyResourcesX.Resources.APP_MENSAJE_INI_ANONIMO_CON_ALTA;
                }
                else if (5 == SessionMobile.Current.LoginInfo.Tipo)
                {
                    if (PrimerIngreso)
                    {
                        TextoInicial = MyResourcesX.Resources.APP_MENSAJE_INI_ALUMNO_PRIMERA_VEZ;
                    }
                    else
                    {
                        TextoInicial = MyResourcesX.Resources.APP_MENSAJE_INI_ALUMNO_HABITUAL;
                    }
                }
                else if (4 == SessionMobile.Current.LoginInfo.Tipo)
                {
                    TextoInicial = "Profesor/a esta ingresando a la App del Campus";
                }
                else if (2 == SessionMobile.Current.LoginInfo.Tipo)
                {
                    TextoInicial = "Depto. Académico esta ingresando a la App de GALDENIX";
                }
                else if (3 == SessionMobile.Current.LoginInfo.Tipo)
                {
                    TextoInicial = "Depto. Administrativo esta ingresando a la App del Campus";
                }
            }
            // The call is posted rather than awaited, so the constructor returns before the device
            // lookup starts.
            Device.BeginInvokeOnMainThread(async () => { await IdentifyDeviceAsync(); });
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private async Task IdentifyDeviceAsync()
        {
            IsBusy = true;
            // Zero means no id yet, and once an id is stored later instances skip the server call.
            // On failure the id stays 0, so the next InitialVM tries again.
            if (DeviceIdentifier.IdDevice == 0)
            {
                var device = await DMgr.AppDataManager.GetDeviceId(DeviceIdentifier.GetAPIRequestDevice());
                if (device.ErrorType == ErrorType.SinError)
                {
                    DeviceIdentifier.IdDevice = device.IdDevice;
                }
                else
                {
                    IsError = true;
                    this.Error = ErrorHandler.Create(device.ErrorType, device.Error, device.ErrorContent);
                }
            }
            IsBusy = false;
        }
    }
}

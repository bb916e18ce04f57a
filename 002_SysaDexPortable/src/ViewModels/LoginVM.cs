/*
 * Drives the login screen by checking that both fields are filled, asking the session to log in,
 * and then sending the user to a page chosen from the account's state or showing an error. It also
 * offers navigation to registration and password recovery. When the session is already logged in
 * with remember-me or quick entry, the constructor refills the saved credentials. With quick entry
 * it also runs the login command straight away.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LoginVM : ViewModelBase
    {

        public string NickoEmail { get; set; }
        public string Password { get; set; }
        public bool _RememberMe;
        public string PH_NickoEmail
        {
            get
            {
                // Placeholder texts come from resource lookups by key.
                return MyResourcesX.Resources.GetPlaceHolder("USUARIO_NICK_O_EMAIL_002");
            }
        }
        public string PH_Password
        {
            get
            {
                return MyResourcesX.Resources.GetPlaceHolder("CONTRASENA_004");
            }
        }
        public bool RememberMe { get => _RememberMe; set => SetProperty(ref _RememberMe, value); }
        public ICommand NewCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    await NavHelper.NavigateToAsync(new NewUserV());
                    IsBusy = false;

                });
            }
        }
        public ICommand ForgotPass
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    await NavHelper.NavigateToAsync(new ForgotMyPassV());
                    IsBusy = false;

                });
            }
        }
        public ICommand LoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Blank or whitespace-only input gets the same wrong-credentials message as a
                    // rejected login, without calling the server.
                    if (!String.IsNullOrWhiteSpace(NickoEmail) && !String.IsNullOrWhiteSpace(Password))
                    {
                        IsBusy = true;
                        await SessionMobile.Current.Login(NickoEmail, Password, RememberMe);
                        // After Login, isLogged tells whether it succeeded. LoginInfo is read in
                        // both branches, so this code relies on Login leaving it set even on
                        // failure.
                        if (SessionMobile.Current.isLogged)
                        {
                            if (SessionMobile.Current.LoginInfo.Activado)
                            {
                                // For Tipo 5, an active classroom id above 0 that is not enabled
                                // denies access and clears LoginInfo. An id of 0 with no classroom
                                // pending goes to preinscription, and every other activated
                                // account lands on the news page.
                                if (SessionMobile.Current.LoginInfo.Tipo == 5 && SessionMobile.Current.IdAulaActiva > 0 && !SessionMobile.Current.AulaActivaHabilitada)
                                {
                                    Error = MyResourcesX.Resources.UD_TIENE_DENEGADO_EL_ACCESO_A_LA_PL_359;
                                    SessionMobile.Current.LoginInfo = null;
                                }
                                else if (SessionMobile.Current.LoginInfo.Tipo == 5 && SessionMobile.Current.IdAulaActiva == 0 && !SessionMobile.Current.Aulas.EsperandoAula)
                                {
                                    NavHelper.NavigateClearTo(new PreinscriptionV());
                                }
                                else
                                {
                                    NavHelper.NavigateClearTo(new NewsV());
                                }
                            }
                            else
                            {
                                Error = "Activación no completada. Por favor vuelva a Registración";
                            }
                        }
                        else
                        {
                            // A clean error type means the server answered but refused the
                            // credentials, and any other type is a failure reported through the
                            // error handler.
                            if (SessionMobile.Current.LoginInfo.ErrorType == ErrorType.SinError)
                            {
                                Error = MyResourcesX.Resources.USUARIO_O_CLAVE_INCORRECTA_012;
                            }
                            else
                            {
                                IsError = true;
                                this.Error = ErrorHandler.Create(SessionMobile.Current.LoginInfo.ErrorType, SessionMobile.Current.LoginInfo.Error, SessionMobile.Current.LoginInfo.ErrorContent);
                            }
                        }
                    }
                    else
                    {
                        Error = MyResourcesX.Resources.USUARIO_O_CLAVE_INCORRECTA_012;
                    }
                    // This is reached on every path, including the blank-input case where IsBusy
                    // was never set.
                    IsBusy = false;
                });
            }
        }
        public LoginVM()
        {
            if (SessionMobile.Current.isLogged)
            {
                if (SessionMobile.Current.RememberMe || SessionMobile.Current.IngresoRapido)
                {
                    // Credentials are copied only when a saved request exists, while RememberMe is
                    // restored either way.
                    if (SessionMobile.Current.LoginRequest != null)
                    {
                        NickoEmail = SessionMobile.Current.LoginRequest.NickoEmail;
                        Password = SessionMobile.Current.LoginRequest.Password;
                    }
                    RememberMe = SessionMobile.Current.RememberMe;
                    if (SessionMobile.Current.IngresoRapido)
                    {
                        // Quick entry logs in from inside the constructor, and the command runs up
                        // to its first await before the constructor returns.
                        LoginCommand.Execute(null);
                    }

                }
            }
        }

    }
}

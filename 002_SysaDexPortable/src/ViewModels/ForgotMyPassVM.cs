/*
 * Sends a password-reset request for a nickname or e-mail entered by the user and tracks whether
 * the mail went out. A successful send sets CorreoEnviado, which blocks further sends. A not-found
 * answer shows a message, and transport or server errors go through the shared error handler.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ForgotMyPassVM : ViewModelMenuBase
    {
        private string _NickoEmail;
        private bool _CorreoEnviado;

        public string NickoEmail { get => _NickoEmail; set => SetProperty(ref _NickoEmail, value); }
        public bool CorreoEnviado { get => _CorreoEnviado; set => SetProperty(ref _CorreoEnviado, value); }

        public ICommand EnviarCorreo
        {
            get
            {
                return new Command(async () =>
                {
                    // Once the mail has been sent, or while it is being sent, the command does
                    // nothing, so repeated taps send one request at most.
                    if (!CorreoEnviado && !IsBusy)
                    {
                        IsBusy = true;
                        await EnviarCorreoOlvidoClave();
                        // IsBusy is cleared after a not-found or unconfirmed answer too, which
                        // lets another attempt through the guard.
                        IsBusy = false;
                    }
                });
            }
        }

        public ICommand Finalizar
        {
            get
            {
                return new Command(() =>
                {
                    NavigateBack.Execute(null);
                });
            }
        }

        private async Task EnviarCorreoOlvidoClave()
        {
            var request = new APIRequestKeyValue();
            // The id is 0 when nobody is logged in, and the nick or e-mail travels as the only
            // key-value pair, under the key "nickoemail".
            request.Id = SessionMobile.Current.LoginInfo?.Id ?? 0;
            request.KeyValues = new List<KeyValuePair<string, string>>();
            request.KeyValues.Add(new KeyValuePair<string, string>("nickoemail", NickoEmail));
            var ForgotPassReponse = await AppDataManager.ForgotMyPass(request);
            if (ForgotPassReponse.ErrorType == ErrorType.SinError)
            {
                // A clean response that neither completed nor reported NO_ENCONTRADO changes
                // nothing, so the user can simply try again.
                if (ForgotPassReponse.CompleteOK)
                    CorreoEnviado = true;
                else if (ForgotPassReponse.Error == "NO_ENCONTRADO")
                    Error = MyResourcesX.Resources.EL_NICK_O_EMAIL_QUE_INGRESO_ES_INEX_279;

            }
            else
            {
                // IsError is raised only for this kind of failure, not for the not-found answer.
                IsError = true;
                this.Error = ErrorHandler.Create(ForgotPassReponse.ErrorType, ForgotPassReponse.Error, ForgotPassReponse.ErrorContent);
            }
        }

        public ForgotMyPassVM()
        {
            Title = MyResourcesX.Resources.ME_OLVIDE_MI_CONTRASENA_008;
        }
    }
}

/*
 * Backs the page for writing an internal mail. On creation it fetches the possible recipients and
 * tasks, and EnviarCorreo checks the form and then posts it with any attached file. Responder is
 * called by the inbox right after the page is created and stores the ids to answer. The recipient
 * list is loaded by a queued call, so both Responder and GetTables call SelectRespuesta, and
 * whichever runs second does the selection. After a good send the page goes back, or the form is
 * cleared when there is nothing to go back to.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// A new internal mail (MailNewV), or the reply to one.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MailNewVM : ViewModelMenuBase
    {
        #region Attributes
        /// <summary>
        /// The users the current user may write to, from GetEMailTables. A reply can only select
        /// ids found here.
        /// </summary>
        private List<DestCorreo> _Destinatarios;
        /// <summary>
        /// Holds DestCorreo items bound to the page's tokens. SendCorreo casts every item, so
        /// nothing else may be put in it.
        /// </summary>
        private IList _SelectedDestinatarios;
        private CorreoResult _NuevoCorreo;
        private List<TareaResult> _Tareas;
        private TareaResult _TareaSelected;
        /// <summary>
        /// Kept so SelectRespuesta can still apply the reply ids once Destinatarios arrives. It
        /// stays null for a new mail.
        /// </summary>
        private int[] _IdsRespuesta;
        #endregion

        #region Properties
        public List<DestCorreo> Destinatarios
        {
            get => _Destinatarios;
            set => SetProperty(ref _Destinatarios, value);
        }
        /// <summary>
        /// The chosen DestCorreo, kept in step with the tokens of the page.
        /// </summary>
        public IList SelectedDestinatarios
        {
            get => _SelectedDestinatarios;
            set => SetProperty(ref _SelectedDestinatarios, value);
        }
        public CorreoResult NuevoCorreo
        {
            get => _NuevoCorreo;
            set => SetProperty(ref _NuevoCorreo, value);
        }
        public List<TareaResult> Tareas
        {
            get => _Tareas;
            set => SetProperty(ref _Tareas, value);
        }
        public TareaResult TareaSelected
        {
            get => _TareaSelected;
            set => SetProperty(ref _TareaSelected, value);
        }

        /// <summary>
        /// Checks stop at the first failure: first a missing recipient, then a blank subject. The
        /// task and the attachment are optional.
        /// </summary>
        public ICommand EnviarCorreo => new Command(async () =>
        {
            Error = "";
            if (SelectedDestinatarios == null || SelectedDestinatarios.Count == 0)
            {
                Error = MyResourcesX.Resources.DEBE_TENER_UN_DESTINATARIO;
                return;
            }
            if (string.IsNullOrWhiteSpace(NuevoCorreo.Asunto))
            {
                Error = MyResourcesX.Resources.HAY_PROBLEMAS_CON_ALGUNOS_ITEMS_276 + " " + MyResourcesX.Resources.ASUNTO_137;
                return;
            }
            await SendCorreo();
        });
        #endregion

        #region Constructors
        public MailNewVM()
        {
            Title = MyResourcesX.Resources.CREAR_MAILS_075;
            NuevoCorreo = new CorreoResult();
            // The load is queued to the main thread instead of being awaited, so the constructor
            // returns before Destinatarios exists.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetTables();
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Makes this mail a reply: the recipients are the users of paraIds (comma separated) that
        /// the user may write to, and the subject is the replied one.
        /// </summary>
        public void Responder(string paraIds, string asunto)
        {
            // For example, "12,40" gives [12, 40]. An empty or non-numeric part makes int.Parse
            // throw. The prefix is always added, so answering "Re: x" gives "Re: Re: x".
            _IdsRespuesta = paraIds.Split(',').Select(int.Parse).ToArray();
            NuevoCorreo = new CorreoResult { Asunto = "Re: " + asunto };
            SelectRespuesta();
        }

        private void SelectRespuesta()
        {
            // Ids that are not in Destinatarios are dropped, so replying to all leaves out users
            // this user may not write to.
            if (_IdsRespuesta != null && Destinatarios != null)
                SelectedDestinatarios = Destinatarios.Where(d => _IdsRespuesta.Contains(d.IdUsuario)).ToList();
        }

        private async Task GetTables()
        {
            IsBusy = true;
            var request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);
            var response = await AppDataManager.GetEMailTables(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                Destinatarios = response.Destinatarios;
                Tareas = response.Tareas;
                SelectRespuesta();
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
            IsBusy = false;
        }

        private async Task SendCorreo()
        {
            IsBusy = true;
            var request = new APISendInternalMail();
            SessionMobile.Current.SetBasicRequest(request);
            // The ids are copied into the mail only at send time, so the current selection in the
            // form is what is sent.
            NuevoCorreo.DestinatariosIds = SelectedDestinatarios.Cast<DestCorreo>().Select(d => d.IdUsuario).ToArray();
            // With no task chosen, IdEvento goes out as 0.
            NuevoCorreo.IdEvento = TareaSelected?.IdEvento ?? 0;
            request.Correo = NuevoCorreo;
            var response = await AppDataManager.SendInternalMail(request, NuevoCorreo.PathLocalArchivo);
            // The busy state is cleared before any navigation, so the page is never left spinning.
            IsBusy = false;
            // Both are needed: an answer with no error but with CompleteOK false is still shown as
            // an error, built from its fields.
            if (response.ErrorType == ErrorType.SinError && response.CompleteOK)
            {
                // Back where the mail was written from; a first page is cleared for a new mail.
                if (ExistBack)
                {
                    NavigateBack.Execute(null);
                }
                else
                {
                    NuevoCorreo = new CorreoResult();
                    SelectedDestinatarios = new List<DestCorreo>();
                    TareaSelected = null;
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
        }
        #endregion
    }
}

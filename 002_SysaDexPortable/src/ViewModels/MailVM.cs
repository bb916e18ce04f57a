/*
 * Drives the inbox list and the single-mail page, which share this one instance as their binding
 * context. Changing the filter or the search text reloads the list. Tapping a mail loads it by id,
 * marks it read and pushes MailOneV, whose previous, next, reply and download commands act on
 * UnCorreo. Coming back clears UnCorreo and reloads the list so the read state shows. The
 * constructor must fill Filtros before it selects the first filter, because that selection starts
 * the first load, which reads SelectedFiltro.Id.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// The inbox (MailV) and the mail open in MailOneV, which shares this view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MailVM : ViewModelMenuBase
    {
        #region Attributes
        private List<DataListBox> _Filtros;
        private DataListBox _SelectedFiltro;
        private string _TextoBusqueda;
        private List<CorreoResult> _Correos;
        private CorreoResult _SelectedCorreo;
        private CorreoResult _UnCorreo;
        /// <summary>
        /// Kept in a field so the completion handler unsubscribes from the same instance it
        /// subscribed to.
        /// </summary>
        private IDownloader _Downloader;
        #endregion

        #region Properties
        public List<DataListBox> Filtros
        {
            get => _Filtros;
            set => SetProperty(ref _Filtros, value);
        }
        public DataListBox SelectedFiltro
        {
            get => _SelectedFiltro;
            set
            {
                // LoadInfo runs after every set, even when the value did not change.
                SetProperty(ref _SelectedFiltro, value);
                LoadInfo();
            }
        }
        public string TextoBusqueda
        {
            get => _TextoBusqueda;
            set
            {
                SetProperty(ref _TextoBusqueda, value);
                // Each change starts its own request. While the user types, several requests may
                // be in flight, and whichever finishes last sets Correos.
                LoadInfo();
            }
        }
        public List<CorreoResult> Correos
        {
            get => _Correos;
            set
            {
                // InfoMicro shows the count through K_INFO_MICRO_DEFAULT, for example 25 for a
                // list of 25 mails, and is emptied when the list is null.
                SetProperty(ref _Correos, value);
                if (_Correos != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Correos.Count());
                else
                    InfoMicro = "";
            }
        }
        public CorreoResult SelectedCorreo
        {
            get => _SelectedCorreo;
            set
            {
                SetProperty(ref _SelectedCorreo, value);
                if (_SelectedCorreo != null)
                {
                    // The id is read before the clear because clearing re-enters this setter with
                    // null, and that call does nothing.
                    var id = _SelectedCorreo.IdMsgCorreo;
                    // Cleared at once, so the same mail can be tapped again.
                    SelectedCorreo = null;
                    // The page is pushed only if the mail loaded. The title and the empty
                    // InfoMicro switch the shared view model into reading mode.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (await LoadCorreo(id))
                        {
                            Title = MyResourcesX.Resources.LECTURA_DE_CORREO_INTERNO_142;
                            InfoMicro = "";
                            // The new page gets this same instance, so UnCorreo, the commands and
                            // the list state are all shared with the inbox.
                            await NavHelper.NavigateToAsync(new MailOneV { BindingContext = this });
                            // ExistBack is raised by hand after the push so that bindings read it
                            // again now that there is a page to go back to.
                            OnPropertyChanged(nameof(ExistBack));
                        }
                    });
                }
            }
        }
        public CorreoResult UnCorreo
        {
            get => _UnCorreo;
            set => SetProperty(ref _UnCorreo, value);
        }

        /// <summary>
        /// Anterior and Siguiente replace UnCorreo on the same page and mark that mail read too. At
        /// the first or last mail the neighbour id is null and nothing happens.
        /// </summary>
        public ICommand Anterior => new Command(async () =>
        {
            if (UnCorreo?.IdMsgCorreoAnt != null)
                await LoadCorreo(UnCorreo.IdMsgCorreoAnt.Value);
        });
        public ICommand Siguiente => new Command(async () =>
        {
            if (UnCorreo?.IdMsgCorreoProx != null)
                await LoadCorreo(UnCorreo.IdMsgCorreoProx.Value);
        });
        /// <summary>
        /// Responder answers the sender only. ResponderATodos passes ParaIds, the comma-separated
        /// list that MailNewVM.Responder splits.
        /// </summary>
        public ICommand Responder => new Command(() => OpenRespuesta(UnCorreo.IdUsuarioRemitente.ToString()));
        public ICommand ResponderATodos => new Command(() => OpenRespuesta(UnCorreo.ParaIds));

        public ICommand Download => new Command(() =>
        {
            // The tap area also holds the task, so a mail without attachment can reach here.
            if (UnCorreo?.UrlArchivo == null)
                return;
            // A server path becomes an address under the service, as for documents.
            var url = UnCorreo.UrlArchivo.Replace(Constants.DocsFolder, Constants.BaseAddressService).Replace(@"\", @"/");
            // A new handler is added on each download. The busy state lasts until
            // Downloader_OnFileDownloaded runs, and the file is saved in AppFolder under the
            // mail's file name.
            _Downloader = DependencyService.Get<IDownloader>();
            _Downloader.OnFileDownloaded += Downloader_OnFileDownloaded;
            IsBusy = true;
            _Downloader.DownloadFile(url, Constants.AppFolder, UnCorreo.NombreArchivo);
        });
        #endregion

        #region Constructors
        public MailVM()
        {
            Title = MyResourcesX.Resources.LEER_MAILS_076;
            Filtros = new List<DataListBox>()
            {
                new DataListBox() { Id = (int)FiltroMails.Recibidos, Nombre = MyResourcesX.Resources.RECIBIDOS_201 },
                new DataListBox() { Id = (int)FiltroMails.RecibidosNoLeidos, Nombre = MyResourcesX.Resources.RECIBIDOS_NO_LEIDOS_305 },
                new DataListBox() { Id = (int)FiltroMails.Enviados, Nombre = MyResourcesX.Resources.ENVIADOS_202 },
                new DataListBox() { Id = (int)FiltroMails.PresentacionTareasConVto, Nombre = MyResourcesX.Resources.PRESENTACION_DE_TAREAS_CON_VENCIMIE_320 }
            };
            // The first selection starts the first load.
            SelectedFiltro = Filtros[0];
            BackNavigated += BackNavigatedReceive;
        }
        #endregion

        #region Methods
        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            // Back from a mail: the list is read again, as the mail is now read.
            if (UnCorreo != null)
            {
                UnCorreo = null;
                Title = MyResourcesX.Resources.LEER_MAILS_076;
                LoadInfo();
            }
        }

        private void LoadInfo()
        {
            // The load is queued and not awaited, so the setters that call this return at once and
            // the list updates when GetCorreos finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetCorreos();
            });
        }

        private async Task GetCorreos()
        {
            IsBusy = true;
            var request = new APIRequestQueryMails();
            SessionMobile.Current.SetBasicRequest(request);
            request.FiltroId = (FiltroMails)SelectedFiltro.Id;
            // The server is asked for at most MAX_MAILS rows matching the selected filter and the
            // search text.
            request.CantFilas = Constants.MAX_MAILS;
            request.TextoABuscar = TextoBusqueda;
            var response = await AppDataManager.GetEMails(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                Correos = response.Correos;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Reads one mail into UnCorreo and marks it read; false when it could not be read.
        /// </summary>
        private async Task<bool> LoadCorreo(int idMsgCorreo)
        {
            IsBusy = true;
            var request = new APIRequestQueryMails();
            SessionMobile.Current.SetBasicRequest(request);
            // A mail under Enviados is fetched with UnCorreoEnviado, and any other with UnCorreo.
            // The filter at that moment also decides how Anterior and Siguiente fetch.
            request.FiltroId = SelectedFiltro.Id == (int)FiltroMails.Enviados ? FiltroMails.UnCorreoEnviado : FiltroMails.UnCorreo;
            request.IdMsgCorreo = idMsgCorreo;
            var response = await AppDataManager.GetEMails(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                UnCorreo = response.UnCorreo;
                // The mail is marked read only after it has loaded. A failure here shows an error,
                // but the mail still counts as loaded and the page still opens.
                var readed = new APIRequestEmailSetReaded();
                SessionMobile.Current.SetBasicRequest(readed);
                readed.IdMsgsCorreo = new int[] { idMsgCorreo };
                readed.Readed = true;
                var readedResponse = await AppDataManager.SetEMailReaded(readed);
                if (readedResponse.ErrorType != ErrorType.SinError)
                {
                    IsError = true;
                    Error = ErrorHandler.Create(readedResponse.ErrorType, readedResponse.Error, readedResponse.ErrorContent);
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
            IsBusy = false;
            // The result reflects only the fetch, never the read mark.
            return response.ErrorType == ErrorType.SinError;
        }

        private void OpenRespuesta(string paraIds)
        {
            var view = new MailNewV();
            ((MailNewVM)view.BindingContext).Responder(paraIds, UnCorreo.Asunto);
            NavHelper.NavigateTo(view);
        }

        private void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // Unsubscribing first means one download fires this handler only once. The UI work is
            // posted to the main thread because the event may come from another thread.
            _Downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                // Only a failed save is reported; a success just ends the busy state.
                if (!e.FileSaved)
                {
                    IsError = true;
                    Error = MyResourcesX.Resources.APP_ERROR_PROCESO;
                }
            });
        }
        #endregion
    }
}

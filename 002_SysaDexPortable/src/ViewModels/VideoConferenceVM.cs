/*
 * Loads the modules available to the current session, selects the first one and then fetches that
 * module's video conferences, listed newest first. Loading forms a chain: GetModulos assigns
 * Modulos and SelectedModulo, and the SelectedModulo setter queues GetVideoConferenceData on the
 * main thread. A change of the session's active classroom name restarts the chain. Tapping a
 * conference opens the response's shared link in the browser when that row allows it, then clears
 * the selection. Each load sets IsBusy while it runs, and a failed response sets IsError and Error
 * instead of replacing data.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// AllMembers keeps every member from being stripped by the linker, so properties reached
    /// through data binding or reflection survive.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class VideoConferenceVM : ViewModelMenuBase
    {
        private List<DataListBox> _Modulos;
        public DataListBox _SelectedModulo;
        private List<VerVideoConferenciaResult> _VideoConferencias;
        private string _CabeceraFecha;
        private bool _MostrarLink;
        private VerVideoConferenciaResult _SelectedVideoConferencia;

        public List<DataListBox> Modulos
        {
            get { return _Modulos; }
            set
            {
                SetProperty(ref _Modulos, value, "Modulos");//Función que ejecuta la propiedad Set
                // InfoMicro shows the module count here, but the VideoConferencias setter
                // overwrites it, so it reflects whichever list was assigned last: three modules
                // and then five conferences leaves it formatted with 5.
                if (_Modulos != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Modulos.Count());
                else
                    InfoMicro = "";
            }
        }

        public DataListBox SelectedModulo
        {
            get
            {
                return _SelectedModulo;
            }
            set
            {
                SetProperty(ref _SelectedModulo, value, "SelectedModulo");
                // The fetch is queued rather than awaited, so the setter returns before the data
                // arrives; assigning null leaves the current conference list as it is.
                if (_SelectedModulo != null)
                {
                    Device.BeginInvokeOnMainThread(async () => await GetVideoConferenceData());
                }
            }
        }

        public List<VerVideoConferenciaResult> VideoConferencias
        {
            get { return _VideoConferencias; }
            set
            {
                SetProperty(ref _VideoConferencias, value, "VideoConferencias");
                if (_VideoConferencias != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _VideoConferencias.Count());
                else
                    InfoMicro = "";
            }
        }
        /// <summary>
        /// One link per response, shared by every conference row.
        /// </summary>
        public string Link{ get; private set; }
        public string CabeceraFecha
        {
            get { return _CabeceraFecha; }
            set { SetProperty(ref _CabeceraFecha, value, "CabeceraFecha"); }
        }

        public VerVideoConferenciaResult SelectedVideoConferencia
        {
            get
            {
                return _SelectedVideoConferencia;
            }
            set
            {
                SetProperty(ref _SelectedVideoConferencia, value, "SelectedVideoConferencia");
                if (_SelectedVideoConferencia != null)
                {
                    // Only rows flagged MostrarLink open the browser, and they open the
                    // response-level Link, not a per-row value.
                    if (_SelectedVideoConferencia.MostrarLink)
                    {
                        Browser.OpenAsync(Link);
                    }
                    // Resetting re-enters this setter, which does nothing on null, so no row stays
                    // selected and the same row can be tapped again.
                    SelectedVideoConferencia = null;
                }
            }
        }

        public bool MostrarLink
        {
            get { return _MostrarLink; }
            set { SetProperty(ref _MostrarLink, value, "MostrarLink"); }
        }

        public VideoConferenceVM()
        {
            Init();
        }

        /// <summary>
        /// Passing false skips Init, so the title, the event subscriptions and the module load do
        /// not happen.
        /// </summary>
        public VideoConferenceVM(bool Initialize)
        {
            if (Initialize)
                Init();
        }

        /// <summary>
        /// Método con la inicialización de la vm
        /// </summary>
        private void Init()
        {
            Title = MyResourcesX.Resources.VIDEOCONFERENCIA_292;
            BackNavigated += ContentVM_BackNavigated;
            // The shared session raises this for every property, so the handler filters by
            // property name.
            SessionMobile.Current.PropertyChanged += ContentVM_AulaChange;
            Device.BeginInvokeOnMainThread(async () => await GetModulos());
        }

        /// <summary>
        /// Cuando cambia el aula activa volvemos a cargar los módulos
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentVM_AulaChange(object sender, PropertyChangedEventArgs e)
        {
            // Lowering the name makes the match case-insensitive, so "NombreAulaActiva" also
            // triggers a reload.
            if (e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                Device.BeginInvokeOnMainThread(async () => await GetModulos());
            }
        }

        /// <summary>
        /// Manejador de la navegación "atrás"; no realiza ninguna acción
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentVM_BackNavigated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Requires SelectedModulo to be non-null; its only caller is the SelectedModulo setter,
        /// after its null check.
        /// </summary>
        private async Task GetVideoConferenceData()
        {
            IsBusy = true;

            APIRequestVideoConferencias request = new APIRequestVideoConferencias();
            // Fills the session's common request fields before the module id is added.
            SessionMobile.Current.SetBasicRequest(request);

            request.IdModulo = SelectedModulo.Id;

            var respuesta = await DataManagers.AppDataManager.GetVideoConferences(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                // Sorted by FechaCalendario, newest first; the assignment also updates InfoMicro
                // with the conference count.
                VideoConferencias = respuesta.VideoConferencias.OrderByDescending(c => c.FechaCalendario).ToList();
                Link = respuesta.Link;
                CabeceraFecha = respuesta.CabeceraFecha;
                // Reset first so a previous module's flag does not carry over; it ends true if any
                // row has MostrarLink.
                MostrarLink = false;
                foreach (var item in VideoConferencias)
                {
                    if (item.MostrarLink)
                        MostrarLink = true;
                }
            }
            else
            {
                // On failure the conference list, Link and CabeceraFecha keep their previous
                // values.
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent, "");
            }

            IsBusy = false;
        }

        private async Task GetModulos()
        {
            IsBusy = true;

            APIRequestsLogged request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);

            var respuesta = await DataManagers.AppDataManager.GetModulos(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                Modulos = respuesta.Modulos;
                // With an empty list no module is selected and the previous conferences stay;
                // otherwise the first module's setter starts the conference load.
                if (Modulos.Count > 0)
                    SelectedModulo = Modulos[0];
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent, "");
            }

            IsBusy = false;
        }
    }
}

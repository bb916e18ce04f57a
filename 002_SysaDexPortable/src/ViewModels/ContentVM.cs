/*
 * Loads the logged-in user's modules, then the classes of the selected module, then the full event
 * of a selected class, and opens that event's files. Control flows through property setters:
 * setting SelectedModulo triggers the class load, and setting SelectedClase loads the event and
 * pushes a detail page bound to this same instance. Each load runs on the main thread and writes
 * the shared IsBusy, IsError and Error state. A change of the session's active-classroom property
 * reloads everything from the modules down.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ContentVM : ViewModelMenuBase
    {
        #region Properties
        private List<DataListBox> _Modulos;
        public List<DataListBox> Modulos
        {
            get { return _Modulos; }
            set
            {
                SetProperty(ref _Modulos, value);                
            }
        }

        public DataListBox _SelectedModulo;
        public DataListBox SelectedModulo
        {
            get { return _SelectedModulo; }
            set
            {
                // Runs on every non-null assignment, including the automatic pick of the first
                // module, and is not awaited by the setter.
                SetProperty(ref _SelectedModulo, value);
                if (_SelectedModulo != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await GetClasesData();
                    });
                }
            }
        }

        private List<ContenidosResult> _Clases;
        public List<ContenidosResult> Clases
        {
            get { return _Clases; }
            set
            {
                SetProperty(ref _Clases, value);
                // InfoMicro is filled from a format constant with the class count, so 12 classes
                // put 12 into the text.
                if (_Clases != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Clases.Count());
                else
                    InfoMicro = "";
            }
        }

        public ContenidosResult _SelectedClase;
        public ContenidosResult SelectedClase
        {
            get { return _SelectedClase; }
            set
            {
                SetProperty(ref _SelectedClase, value);
                if (_SelectedClase != null)
                {
                    // IsBusy stays true for the whole fetch and navigation, and GetClase itself
                    // never sets it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        await GetClase();
                        // Navigates to the detail view only when this class's event has been loaded.
                        if(Evento != null && !IsError)
                        {
                            ContentDetailV v = new ContentDetailV();
                            Title = Resources.CLASE_168;
                            InfoMicro = "";
                            // The detail page shares this view model, so its file list and file
                            // selection are the Archivos and SelectedArchivo members here.
                            v.BindingContext = this;
                            await NavHelper.NavigateToAsync(v);
                            // Raised only after navigation completes, so bindings reread ExistBack
                            // once the detail page is in place.
                            OnPropertyChanged("ExistBack");
                        }
                        else
                            SelectedClase = null;
                        IsBusy = false;
                    });
                }
            }
        }


        /// <summary>
        /// Has no backing field; it reads straight from Evento, and the Evento setter raises its
        /// change notification.
        /// </summary>
        public List<ArchivosResult> Archivos
        {
            get
            {
                return Evento.Archivos;
            }
        }
        public ArchivosResult _SelectedArchivo;
        public ArchivosResult SelectedArchivo
        {
            get { return _SelectedArchivo; }
            set
            {
                SetProperty(ref _SelectedArchivo, value);
                if (_SelectedArchivo != null)
                {
                    string path = "";
                    // The stored path's docs-folder part is swapped for the service base address,
                    // and backslashes then become slashes, turning a file path into a URL.
                    path = _SelectedArchivo.Path.Replace(Constants.DocsFolder, Constants.BaseAddressService);
                    // Cleared at once so the same file can be chosen again; the nested assignment
                    // with null skips the opening logic.
                    SelectedArchivo = null;
                    path = path.Replace("\\", "/");
                    // Compares the last three characters case-insensitively, so "Notes.PDF" opens
                    // in the in-app PdfV page and "notes.docx" goes to the external browser.
                    if(path.Substring(path.Length-3,3).ToLower()=="pdf")
                    {
                        PdfV view = new PdfV(path);
                        view.BindingContext = this;
                        NavHelper.NavigateTo(view);
                    }
                    else
                        Browser.OpenAsync(path);
                }
            }
        }

        public EventoCompletoViewModel _Evento;
        public EventoCompletoViewModel Evento
        {
            get { return _Evento; }
            set
            {
                SetProperty(ref _Evento, value);
                OnPropertyChanged("Archivos");
            }
        }
        #endregion
        #region Ctor
        public ContentVM()
        {
            Init();
        }
        /// <summary>
        /// Passing false skips Init entirely: no title, no event subscriptions and no module load.
        /// </summary>
        public ContentVM(bool Initialize)
        {
            if (Initialize)
            {
                Init();
            }
        }

        private void Init()
        {
            Title = Resources.CONTENIDOS_069;
            BackNavigated += ContentVM_BackNavigated;
            // Subscribes to the shared session, so a change of active classroom anywhere in the
            // app reaches this instance.
            SessionMobile.Current.PropertyChanged += ContentVM_AulaChange;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetModulos();
            });
        }
        #endregion
        #region Event Functions
        void ContentVM_AulaChange(object sender, PropertyChangedEventArgs e)
        {
            // The name is lowercased before comparing, so the check ignores the casing of the
            // property name.
            if (e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetModulos();
                });
            }
        }

        void ContentVM_BackNavigated(object sender, System.EventArgs e)
        {
            Title = Resources.CONTENIDOS_069;
            // Dropping the selection on back lets the same class be tapped again to reopen its
            // detail page.
            SelectedClase = null;
        }
        #endregion
        
        #region Get Functions
        private async Task GetClasesData()
        {
            IsBusy = true;
            APIRequestClases r = new APIRequestClases();
            SessionMobile.Current.SetBasicRequest(r);
            r.IdModulo = SelectedModulo.Id;
            ClasesAPIResponse response = await AppDataManager.GetClasesPorAulayModulo(r);
            if (response.ErrorType == ErrorType.SinError)
            {
                // Newest calendar date comes first; on error Clases keeps its previous list.
                Clases = response.Clases.OrderByDescending(c => c.FechaCalendario).ToList();
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent, "");
            }
            IsBusy = false;
        }
        private async Task GetModulos()
        {
            IsBusy = true;
            APIRequestsLogged r = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(r);
            ModulosAPIResponse response = await AppDataManager.GetModulos(r);
            if(response.ErrorType == ErrorType.SinError)
            {
                // Replacing Modulos and then selecting index 0 chains straight into the class
                // load; an empty list leaves the previous SelectedModulo in place.
                Modulos = response.Modulos;
                if (Modulos.Count > 0)
                {
                    SelectedModulo = Modulos[0];
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent, "");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Only sets Evento or the error state; the calling setter decides whether to navigate from
        /// those results.
        /// </summary>
        private async Task GetClase()
        {
            APIRequestEvento r = new APIRequestEvento();
            SessionMobile.Current.SetBasicRequest(r);
            r.IdEvento = SelectedClase.IdEvento;
            EventoAPIResponse response = await AppDataManager.GetClase(r);
            if(response.ErrorType == ErrorType.SinError)
            {
                Evento = response.EventoCompleto;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent, "");
            }
        }
        #endregion
    }
}

/*
 * Drives a summary screen. When the view model is built, and whenever the session's active
 * classroom changes, it fetches counters for unread messages, news, classes and video conferences,
 * plus a balance. When LoginInfo.Tipo is 5, a second call then fills lists of charges, exams,
 * tasks and in-person hours status. The counter call drives IsBusy and the detail call drives
 * IsBusy2, so each part of the page shows its own loading state. Picking an exam, task or charge
 * starts a follow-up on a new view model and then resets the selection. The Go commands push other
 * pages. If either load fails, Error is set and navigation is cleared back to InitialV.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class NewsVM : ViewModelMenuBase
    {
        /// <summary>
        /// A second busy flag, separate from IsBusy, set by GetNewsDetail and by the charge
        /// selection flow.
        /// </summary>
        bool _isBusy2;
        public bool IsBusy2
        {
            get
            {
                return _isBusy2;
            }
            set
            {
                SetProperty(ref _isBusy2, value);
            }
        }
        /// <summary>
        /// True when LoginInfo.Tipo equals 5. The constructor and Aula_PropertyChanged apply the
        /// same test to decide whether to load the detail lists.
        /// </summary>
        public bool IsAlumno
        {
            get
            {
                return SessionMobile.Current.LoginInfo.Tipo == 5;
            }
        }
        private int _MensajesNoLeidos;
        public int MensajesNoLeidos
        {
            get
            {
                return _MensajesNoLeidos;
            }
            set
            {
                SetProperty(ref _MensajesNoLeidos, value);
            }
        }
        private int _Noticias;
        public int Noticias
        {
            get
            {
                return _Noticias;
            }
            set
            {
                SetProperty(ref _Noticias, value);
            }
        }
        private int _Clases;
        public int Clases
        {
            get
            {
                return _Clases;
            }
            set
            {
                SetProperty(ref _Clases, value);
            }
        }
        private int _VideoConferencias;
        public int VideoConferencias
        {
            get
            {
                return _VideoConferencias;
            }
            set
            {
                SetProperty(ref _VideoConferencias, value);
            }
        }
        /// <summary>
        /// Kept as a string; GetNews writes "0" when the server sends a blank value.
        /// </summary>
        private string _Saldo;
        public string Saldo
        {
            get
            {
                return _Saldo;
            }
            set
            {
                SetProperty(ref _Saldo, value);
            }
        }

        /// <summary>
        /// Only GetNews writes this, and only when the session has no active classrooms.
        /// </summary>
        private bool _EsperandoAula;
        public bool EsperandoAula
        {
            get
            {
                // Reads false while IsBusy is set; GetNews raises its change once IsBusy is cleared.
                return _EsperandoAula && !IsBusy;
            }
            set
            {
                SetProperty(ref _EsperandoAula, value);
            }
        }

        /// <summary>
        /// Each Go command builds a new Command on every get and pushes a freshly built page
        /// through NavHelper.NavigateTo.
        /// </summary>
        public ICommand GoMails
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    NavHelper.NavigateTo(new MailV());
                    IsBusy = false;
                });
            }
        }

        public ICommand GoContent
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    NavHelper.NavigateTo(new ContentV());
                    IsBusy = false;

                });
            }
        }

        public ICommand GoBillBoard
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    NavHelper.NavigateTo(new BillBoardV());
                    IsBusy = false;

                });
            }
        }

        public ICommand GoAccount
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    NavHelper.NavigateTo(new AccountV());
                    IsBusy = false;

                });
            }
        }

        public ICommand GoVideoConference
        {
            get
            {
                return new Command(() =>
                {
                    IsBusy = true;
                    NavHelper.NavigateTo(new VideoConferenceV());
                    IsBusy = false;

                });
            }
        }


        private List<CargosConVtoResult> _CargosConVto;
        public List<CargosConVtoResult> CargosConVto
        {
            get
            {
                return _CargosConVto;
            }
            set
            {
                SetProperty(ref _CargosConVto, value);
            }
        }
        private List<ExamenesPendienteResult> _ListaExamenes;
        public List<ExamenesPendienteResult> ListaExamenes
        {
            get
            {
                return _ListaExamenes;
            }
            set
            {
                SetProperty(ref _ListaExamenes, value);
            }
        }
        private List<TareasConVtoResult> _ListaTareas;
        public List<TareasConVtoResult> ListaTareas
        {
            get
            {
                return _ListaTareas;
            }
            set
            {
                SetProperty(ref _ListaTareas, value);
            }
        }
        private List<HorasPresencialesStatusResult> _HorasPresenciales;
        public List<HorasPresencialesStatusResult> HorasPresenciales
        {
            get
            {
                return _HorasPresenciales;
            }
            set
            {
                SetProperty(ref _HorasPresenciales, value);
            }
        }

        private TareasConVtoResult _TareaSelected;
        public TareasConVtoResult TareaSelected
        {
            get
            {
                return _TareaSelected;
            }
            set
            {
                SetProperty(ref _TareaSelected, value);
                // The nested assignment of null below replaces _TareaSelected, so IdEvento is
                // copied first.
                if (_TareaSelected != null)
                {

                    ContentVM vist = new ContentVM();
                    int id = _TareaSelected.IdEvento;
                    TareaSelected = null;
                    // Hands the new ContentVM a ContenidosResult that carries only the copied
                    // IdEvento.
                    vist.SelectedClase = new ContenidosResult { IdEvento = id };
                };
            }
        }
        private ExamenesPendienteResult _ExamenSelected;
        public ExamenesPendienteResult ExamenSelected
        {
            get
            {
                return _ExamenSelected;
            }
            set
            {
                SetProperty(ref _ExamenSelected, value);
                if (_ExamenSelected != null)
                {
                    // The lambda reads _ExamenSelected when it runs. ExamenSelected is reset only
                    // after navigation, so the IdExamen used here is still the picked exam.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        var detail = new ConfirmEvaluationV();
                        ConfirmEvaluationVM visita = new ConfirmEvaluationVM(_ExamenSelected.IdExamen);
                        detail.BindingContext = visita;
                        await NavHelper.NavigateToAsync(detail);
                        OnPropertyChanged("ExistBack");
                        ExamenSelected = null;
                        IsBusy = false;
                    });
                };
            }
        }

        private CargosConVtoResult _CargoSelected;
        public CargosConVtoResult CargoSelected
        {
            get
            {
                return _CargoSelected;
            }
            set
            {
                SetProperty(ref _CargoSelected, value);
                if (_CargoSelected != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy2 = true;
                        // The lambda reads the field at run time, so IdCobranza is copied before
                        // the reset below; nulling first would lose the id.
                        int id = _CargoSelected.IdCobranza;
                        CargoSelected = null;
                        // A fresh AccountVM loads its charges, then the one with the copied
                        // IdCobranza is looked up. If none matches, FirstOrDefault yields null and
                        // null is assigned to SelectedCargo.
                        AccountVM vmCuenta = new AccountVM(false);
                        await vmCuenta.GetAccount();
                        var SelC=vmCuenta.Cargos.Where(c => c.IdCobranza == id).FirstOrDefault();
                        vmCuenta.Title = Resources.PAGAR_MI_CUENTA_056;
                        vmCuenta.SelectedCargo = SelC;
                        
                        IsBusy2 = false;
                    });
                };
            }
        }

        /// <summary>
        /// Stores the selection only; nothing in this class acts on it.
        /// </summary>
        private HorasPresencialesStatusResult _HorasPresencialesSelected;
        public HorasPresencialesStatusResult HorasPresencialesSelected
        {
            get
            {
                return _HorasPresencialesSelected;
            }
            set
            {
                SetProperty(ref _HorasPresencialesSelected, value);
            }
        }

        public NewsVM()
        {
            Title = Resources.NOVEDADES_066;
            
            // GetNewsDetail starts only after GetNews completes, so the counters load first.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetNews();
                if (SessionMobile.Current.LoginInfo.Tipo == 5)
                {
                    await GetNewsDetail();
                }
            });
            // The handler receives every property change on the session object, and
            // Aula_PropertyChanged filters them by name.
            SessionMobile.Current.PropertyChanged += Aula_PropertyChanged;

        }

        void Aula_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // Changing the active classroom reloads the counters, and the detail lists for
            // students, as the constructor does.
            if (e.PropertyName == nameof(SessionMobile.IdAulaActiva))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetNews();
                    if (SessionMobile.Current.LoginInfo.Tipo == 5)
                    {
                        await GetNewsDetail();
                    }
                });
            }

        }

        async Task GetNews()
        {
            // Set while the request runs; the EsperandoAula getter reads false until IsBusy is
            // cleared below.
            IsBusy = true;

            var request = new NewsAPIRequest();
            SessionMobile.Current.SetBasicRequest(request);

            var respuesta = await AppDataManager.GetNews(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                this.MensajesNoLeidos = respuesta.News.mensajeNoLeidos;
                // A null, empty or whitespace balance is shown as "0".
                this.Saldo = string.IsNullOrWhiteSpace(respuesta.News.mensajeSaldo) ? "0" : respuesta.News.mensajeSaldo;

                this.Noticias = respuesta.News.mensajeNoticias;
                this.Clases = respuesta.News.mensajeClases;
                this.VideoConferencias = respuesta.News.mensajeVideoConferencia;
                // When active classrooms exist, EsperandoAula keeps its previous value.
                if (SessionMobile.Current.Aulas.AulasActivas == null || SessionMobile.Current.Aulas.AulasActivas.Count == 0)
                {
                    this.EsperandoAula = SessionMobile.Current.Aulas.EsperandoAula;
                }
                // Only the four counters are summed, not Saldo, so 2 messages, 1 news item, 0
                // classes and 3 conferences give "6".
                SessionMobile.Current.NovedadesTotalesDisplay = (MensajesNoLeidos + Noticias + Clases + VideoConferencias).ToString();
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
                // A failed counter load clears the navigation stack to InitialV after recording
                // the error.
                NavHelper.NavigateClearTo(new InitialV());
            }
            IsBusy = false;
            // SetProperty raised EsperandoAula while IsBusy was still true. Because the getter
            // depends on IsBusy, the change is raised again so bindings read the real value.
            OnPropertyChanged("EsperandoAula");

        }
        
        async Task GetNewsDetail()
        {
            IsBusy2 = true;

            var request = new NewsAPIRequest();
            SessionMobile.Current.SetBasicRequest(request);

            var respuesta = await AppDataManager.GetNewsDetail(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                // The lists are replaced as a whole; on failure they keep their previous contents.
                this.CargosConVto = respuesta.CargosConVto;
                this.ListaExamenes = respuesta.ListaExamenes;
                this.ListaTareas = respuesta.ListaTareas;
                this.HorasPresenciales = respuesta.HorasPresenciales;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
                // A failed detail load also clears navigation to InitialV, even after the counters
                // loaded.
                NavHelper.NavigateClearTo(new InitialV());
            }
            IsBusy2 = false;
        }
    }
}

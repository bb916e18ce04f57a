/*
 * Lets a logged-in user choose a career, see its courses and preinscribe in one of them. The
 * constructor starts GetData on the main thread, which loads every course and career once and
 * selects the first career. The SelectedCarrera setter filters the stored courses into Cursos,
 * whose setter refreshes the InfoMicro count. Choosing a course keeps it in SelectedCursoInternal,
 * opens a confirmation page bound to this same instance with PasoConfirmacion at 1, and clears the
 * selection. ConfirmarPreinscripcion then sends the request and sets PasoConfirmacion to 2, 3 or
 * 4, which drive the Estado flags shown by that page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using SysaDex.Portable.Views;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.DataManagers;
using System.Threading.Tasks;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class PreinscriptionVM : ViewModelMenuBase
    {
        /// <summary>
        /// Full course list from GetCarreras; the career setter filters it locally instead of
        /// calling the server again.
        /// </summary>
        List<CursosResult> AllCursos;

        List<DataListBox> _Carreras;
        public List<DataListBox> Carreras
        {
            get
            {
                return _Carreras;
            }

            set
            {
                SetProperty(ref _Carreras, value);
            }
        }

        public DataListBox _SelectedCarrera;
        public DataListBox SelectedCarrera
        {
            get
            {
                return _SelectedCarrera;
            }

            set
            {
                SetProperty(ref _SelectedCarrera, value);

                if (_SelectedCarrera != null)
                {
                    // Keeps only the courses whose IdCarrera equals the chosen career's Id.
                    Cursos = AllCursos.Where(c => c.IdCarrera == _SelectedCarrera.Id).ToList();
                }
            }
        }

        List<CursosResult> _Cursos;
        public List<CursosResult> Cursos
        {
            get
            {
                return _Cursos;
            }

            set
            {
                SetProperty(ref _Cursos, value);
                if (_Cursos != null)
                {
                    // Formats the course count into K_INFO_MICRO_DEFAULT; a null list blanks the
                    // text.
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Cursos.Count());
                }
                else
                {
                    InfoMicro = "";
                }

            }
        }

        public CursosResult _SelectedCurso;
        public CursosResult SelectedCurso
        {
            get
            {
                return _SelectedCurso;
            }

            set
            {
                SetProperty(ref _SelectedCurso, value);

                if (_SelectedCurso != null)
                {
                    // The course is copied to SelectedCursoInternal because SelectedCurso is reset
                    // to null a few lines below.
                    SelectedCursoInternal = _SelectedCurso;

                    PreinscriptionConfV ConfPage = new PreinscriptionConfV();
                    Title = MyResourcesX.Resources.PREINSCRIPCION_CONFIRMACION_108;
                    InfoMicro = "";
                    // The confirmation page shares this view model, so its confirm command and
                    // state flags act on the course chosen here.
                    ConfPage.BindingContext = this;

                    PasoConfirmacion = 1;
                    // Assigning null re-enters this setter, which skips the block when the value
                    // is null, so the list selection is cleared without navigating twice.
                    SelectedCurso = null;
                    NavHelper.NavigateTo(ConfPage);
                    OnPropertyChanged(nameof(ExistBack));
                }

            }
        }
        CursosResult SelectedCursoInternal;
        /// <summary>
        /// Name of the course kept for confirmation, or an empty string before any course is
        /// chosen.
        /// </summary>
        public string SelectedCursoNombre
        {
            get
            {
                if (SelectedCursoInternal != null)
                {
                    return SelectedCursoInternal.Nombre;
                }
                return "";
            }
        }

        public ICommand ConfirmarPreinscripcion
        {
            get
            {
                return new Command(async () =>
                {
                    // Does nothing until a course has been chosen.
                    if (SelectedCursoInternal != null)
                    {
                        IsBusy = true;
                        APIRequestPreinscription bdform = new APIRequestPreinscription();
                        // Fills the request's session fields before the course id is added.
                        SessionMobile.Current.SetBasicRequest(bdform);
                        bdform.IdCurso = SelectedCursoInternal.IdCurso;
                        var response = await AppDataManager.DoPreinscription(bdform);
                        // Success gives state 2, an earlier preinscription gives 3, and any other
                        // outcome gives 4 with the generic process error message.
                        if (response.CompleteOK)
                        {
                            PasoConfirmacion = 2;
                        }
                        else if (response.PreviousPreinscription)
                        {
                            PasoConfirmacion = 3;
                        }
                        else
                        {
                            PasoConfirmacion = 4;
                            ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
                            Error = MyResourcesX.Resources.APP_ERROR_PROCESO;
                        }
                        IsBusy = false;
                        // The Estado flags depend on IsBusy, so they are re-raised after IsBusy is
                        // cleared.
                        RefreshPaso();
                    }
                });
            }
        }
        private void RefreshPaso()
        {
            var valor = PasoConfirmacion;
            PasoConfirmacion = valor;
        }
        public ICommand VolverAInicio
        {
            get
            {
                return new Command(() =>
                {
                    // Replaces the main page with a new navigation stack rooted at NewsV.
                    Application.Current.MainPage = new NavigationPage(new NewsV());
                });

            }
        }
        /// <summary>
        /// Starts at 0 until a course is selected.
        /// </summary>
        int _PasoConfirmacion;
        public int PasoConfirmacion
        {
            get
            {
                return _PasoConfirmacion;
            }

            set
            {
                // The Estado flags are computed from this value and have no setters, so each is
                // raised here by name.
                SetProperty(ref _PasoConfirmacion, value);
                OnPropertyChanged(nameof(EstadoConfirmacionInicio));
                OnPropertyChanged(nameof(EstadoConfirmacionConfirmada));
                OnPropertyChanged(nameof(EstadoConfirmacionYaExistia));
                OnPropertyChanged(nameof(EstadoConfirmacionConfirmadaoYaExistia));
                OnPropertyChanged(nameof(EstadoConfirmacionError));
                OnPropertyChanged(nameof(EsNecesarioVolver));
            }
        }
        public bool EstadoConfirmacionInicio
        {
            get
            {
                return _PasoConfirmacion == 1 && !IsBusy;
            }
        }
        public bool EstadoConfirmacionConfirmada
        {
            get
            {
                return _PasoConfirmacion == 2 && !IsBusy;
            }
        }
        public bool EstadoConfirmacionYaExistia
        {
            get
            {
                return _PasoConfirmacion == 3 && !IsBusy;
            }
        }
        /// <summary>
        /// True for both state 2 and state 3, so the page can share one panel for a new or an
        /// already existing preinscription.
        /// </summary>
        public bool EstadoConfirmacionConfirmadaoYaExistia
        {
            get
            {
                return (_PasoConfirmacion == 2 || _PasoConfirmacion == 3) && !IsBusy;
            }
        }
        public bool EstadoConfirmacionError
        {
            get
            {
                return _PasoConfirmacion == 4 && !IsBusy;
            }
        }
        public bool EsNecesarioVolver
        {
            get
            {
                // True for every state except 1, including the initial 0, and only while not busy.
                return _PasoConfirmacion != 1 && !IsBusy;
            }
        }

        public PreinscriptionVM()
        {
            Title = MyResourcesX.Resources.PREINSCRIPCION_064;

            // After back navigation, the handler below restores the list title and clears the
            // course selection.
            this.BackNavigated += PreinscriptionVM_BackNavigated;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetData();
            });
        }

        private void PreinscriptionVM_BackNavigated(object sender, EventArgs e)
        {
            Title = MyResourcesX.Resources.PREINSCRIPCION_064;
            SelectedCurso = null;
        }

        private async Task GetData()
        {
            IsBusy = true;
            APIRequestsLogged bdLogin = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(bdLogin);

            var response = await AppDataManager.GetCarreras(bdLogin);

            if (response.ErrorType == ErrorType.SinError)
            {
                AllCursos = response.Cursos;
                this.Carreras = response.Carreras;

                // The first career is chosen only when the list has entries, which also fills
                // Cursos through its setter.
                if (Carreras.Count > 0)
                {
                    this.SelectedCarrera = Carreras[0];
                }
            }
            else
            {
                // A failed load shows the error and clears navigation to InitialV.
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
                NavHelper.NavigateClearTo(new InitialV());
            }

            IsBusy = false;
        }
    }
}

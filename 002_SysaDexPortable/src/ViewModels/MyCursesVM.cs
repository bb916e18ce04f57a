/*
 * Loads the logged-in session's course list into Cursos when the view model is built. When a
 * course is picked from that list, it fetches the course's detail into CursoDetallado and opens a
 * detail page bound to this same view model. The Cursos setter keeps InfoMicro in step with the
 * list size. The SelectedCurso setter runs the detail flow and then sets itself back to null, and
 * BackNavigated also clears it. Both loads report failure through IsError and Error.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;

namespace SysaDex.Portable.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class MyCursesVM : ViewModelMenuBase
    {
        public List<MisCursosResult> _Cursos;
        public List<MisCursosResult> Cursos
        {
            get
            {
                return _Cursos;
            }
            set
            {
                SetProperty(ref _Cursos, value);
                // A null list leaves InfoMicro empty; otherwise the count fills the format, so 3
                // courses put 3 into K_INFO_MICRO_DEFAULT's placeholder.
                if (_Cursos != null)
                {
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Cursos.Count());
                }
                else
                {
                    InfoMicro = "";
                }
            }
        }

        public MisCursosResult _SelectedCurso;
        public MisCursosResult SelectedCurso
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
                    // A setter cannot await, so the load and navigation are queued on the UI
                    // thread, and IsBusy covers both.
                    Device.BeginInvokeOnMainThread(async () => {
                        IsBusy = true;
                        var veruno = new MyCurseDetailV();

                        // The detail is loaded before the page is bound, so the page binds to
                        // CursoDetallado as it stands after this call; on failure IsError is set
                        // and the page is not opened.
                        await LoadOneCurse(_SelectedCurso.IdCurso);
                        InfoMicro = "";
                        if (!IsError)
                        {
                            // The detail page binds to this view model itself, so it reads
                            // CursoDetallado and VolverALista from here.
                            veruno.BindingContext = this;
                            await NavHelper.NavigateToAsync(veruno);
                            OnPropertyChanged("ExistBack");
                        }
                        // Setting null re-enters this setter, which then skips the load because
                        // the value is null, and the list's selection is cleared.
                        SelectedCurso = null;
                        IsBusy = false;
                    });
                }
            }
        }


        public MisCursosMasDatosViewModel CursoDetallado { get; private set; }
        public ICommand VolverALista
        {
            get
            {
                return new Command(() =>
                {
                    NavigateBack.Execute(null);
                });
            }
        }
        public MyCursesVM()
        {
            Title = Resources.MIS_CURSOS_384;

            // Coming back from the detail page clears the selection as well.
            BackNavigated += BackNavigatedReceive;

            // The constructor cannot await, so the first load is queued on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetMyCurses();

            });
        }


        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            SelectedCurso = null;
        }
        private async Task GetMyCurses()
        {
            IsBusy = true;

            var request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);
            // Assigned after SetBasicRequest, so 0 is the value sent for IdAulaActiva.
            request.IdAulaActiva = 0;

            var respuesta = await AppDataManager.GetMisCursos(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                // Sorted by Nombre descending, so "A", "C", "B" become C, B, A; assigning through
                // Cursos also updates InfoMicro.
                Cursos = respuesta.ListaCursos.OrderByDescending(c=>c.Nombre).ToList();
            }
            else
            {
                // On failure Cursos keeps its previous value.
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;

        }


        /// <summary>
        /// This method leaves IsBusy to its caller; on failure CursoDetallado keeps whatever it
        /// held before.
        /// </summary>
        private async Task LoadOneCurse(int Id)
        {
            var request = new APIRequestCursoDetail();
            SessionMobile.Current.SetBasicRequest(request);
            request.IdCurso = Id;

            var respuesta = await AppDataManager.GetCursoMasDatos(request);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                CursoDetallado = respuesta.Curso;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }

        }

    }
}

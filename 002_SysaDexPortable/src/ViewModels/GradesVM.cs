/*
 * Loads the signed-in student's grades and other attempts once, sorts each newest first, and shows
 * one of the two lists in Notas depending on the chosen filter. The constructor picks filter 1,
 * whose setter starts the first fetch. Picking a grade in SelectedNota fetches its exam detail
 * into ExamenDetalle and then pushes a detail page that shares this view model. Going back clears
 * the selection. The fetch methods report failure through IsError and Error, and the setters that
 * call them wrap them in IsBusy.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class GradesVM : ViewModelMenuBase
    {
        private List<CalificacionesBase> _Notas;
        public CalificacionesBase _SelectedNota;
        private List<ExamenDetalleResult> _ExamenDetalle;
        /// <summary>
        /// Cached results of the one GetGrades call; Notas is set to one of these lists and never
        /// to a copy.
        /// </summary>
        private List<CalificacionesBase> Calificaciones;
        private List<CalificacionesBase> OtrosIntentos;
        private List<DataListBox> _FiltroCalificaciones;
        private DataListBox _SelectedFiltroCalificaciones;

        public List<CalificacionesBase> Notas
        {
            get { return _Notas; }
            set
            {
                SetProperty(ref _Notas, value);
                // InfoMicro shows the count of the visible list, for example 12 grades after
                // switching filters, and is cleared when there is no list.
                if (_Notas != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Notas.Count());
                else
                    InfoMicro = "";
            }
        }
        public CalificacionesBase SelectedNota
        {
            get { return this._SelectedNota; }
            set
            {
                SetProperty(ref _SelectedNota, value);
                // The setter also runs when the selection is cleared, after a failed load or on
                // back navigation, and this check keeps those cases from loading or navigating.
                if (_SelectedNota != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        var View = new GradeOneV();
                        // The detail is loaded before the page is shown, so it binds to ready
                        // data; a detail that failed to load is not shown. This view model
                        // becomes the detail page's context too.
                        await LoadOneGrade(_SelectedNota.IdAlumnoNota);
                        InfoMicro = "";
                        if (!IsError)
                        {
                            View.BindingContext = this;
                            await NavHelper.NavigateToAsync(View);
                            // Raised after the push, so bindings on ExistBack read it again once
                            // the detail page is on the stack.
                            OnPropertyChanged("ExistBack");
                        }
                        else
                            SelectedNota = null;
                        IsBusy = false;
                    });
                }
            }
        }

        public List<ExamenDetalleResult> ExamenDetalle
        {
            get { return _ExamenDetalle; }
            set
            {
                SetProperty(ref _ExamenDetalle, value);
            }
        }
        public List<DataListBox> FiltroCalificaciones
        {
            get { return _FiltroCalificaciones; }
            set
            {
                SetProperty(ref _FiltroCalificaciones, value);
            }
        }
        public DataListBox SelectedFiltroCalificaciones
        {
            get { return _SelectedFiltroCalificaciones; }
            set
            {
                SetProperty(ref _SelectedFiltroCalificaciones, value);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    // Only the first filter change fetches from the server; later changes swap
                    // between the cached lists. If the fetch fails, Notas stays null, so the next
                    // change tries again.
                    if (Notas == null)
                        await GetGrades();
                    // Id 1 shows all grades, and any other Id shows the other attempts.
                    if (_SelectedFiltroCalificaciones.Id == 1)
                        Notas = Calificaciones;
                    else
                        Notas = OtrosIntentos;
                    IsBusy = false;
                });
            }
        }

        public GradesVM()
        {
            Title = MyResourcesX.Resources.CALIFICACIONES_073;
            FiltroCalificaciones = new List<DataListBox>() {
                new DataListBox(){ Nombre=MyResourcesX.Resources.VER_TODAS_MIS_CALIFICACIONES_307, Id=1 },
                new DataListBox(){ Nombre=MyResourcesX.Resources.OTROS_INTENTOS_174, Id=2 }
            };
            // Setting the filter here runs its setter, which starts the first load on the main
            // thread.
            SelectedFiltroCalificaciones = FiltroCalificaciones.Where(f => f.Id == 1).FirstOrDefault();
            BackNavigated += BackNavigatedReceive;
        }

        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            SelectedNota = null;
        }

        private async Task GetGrades()
        {
            IsBusy = true;
            var request = new GradesAPIRequest();
            SessionMobile.Current.SetBasicRequest(request);
            request.IdAulaActiva = 0;
            var notasResponse = await AppDataManager.GetGrades(request);
            if (notasResponse.ErrorType == ErrorType.SinError)
            {
                // Sorted by FechaNota in descending order, so the newest grade comes first in
                // either view.
                Calificaciones = notasResponse.Calificaciones.OrderByDescending(f => f.FechaNota).ToList();
                OtrosIntentos = notasResponse.OtrosIntentos.OrderByDescending(f => f.FechaNota).ToList();
            }
            else
            {
                // On failure the cached lists are left as they were, and only the error state is
                // set.
                IsError = true;
                this.Error = ErrorHandler.Create(notasResponse.ErrorType, notasResponse.Error, notasResponse.ErrorContent);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Does not set IsBusy itself, because its caller in SelectedNota holds the busy flag
        /// around both the load and the navigation.
        /// </summary>
        private async Task LoadOneGrade(int Id)
        {
            var request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);
            request.IdAlumnoNota = Id;
            var examDetResponse = await AppDataManager.GetGradeDetail(request);
            if (examDetResponse.ErrorType == ErrorType.SinError)
            {
                ExamenDetalle = examDetResponse.ExamenDetalle;
            }
            else
            {
                IsError = true;
                this.Error = ErrorHandler.Create(examDetResponse.ErrorType, examDetResponse.Error, examDetResponse.ErrorContent);
            }
        }
    }
}

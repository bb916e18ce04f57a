/*
 * Loads per-student statistics for the active classroom from the server and shows them as a list,
 * with the count in InfoMicro. Picking an entry opens a detail page. The constructor queues the
 * first load on the main thread. It reloads whenever the session reports a change of active
 * classroom. The detail page binds to this same view model, and returning from it clears the
 * selection so the list can be picked again.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class StudentStatsVM : ViewModelMenuBase
    {
        private List<EstadisticasResult> _Estadisticas;
        public List<EstadisticasResult> Estadisticas
        {
            get { return _Estadisticas; }
            set {
                SetProperty(ref _Estadisticas, value);
                if (_Estadisticas != null)
                {
                    // A non-null list puts its count into the Constants format string, so a list
                    // of 12 entries formats with 12; a null list blanks the text instead.
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Estadisticas.Count());
                }
                else
                {
                    InfoMicro = "";
                }
            }
        }

        private EstadisticasResult _SelectedEstadistica;
        public EstadisticasResult SelectedEstadistica
        {
            get { return _SelectedEstadistica; }
            set
            {
                SetProperty(ref _SelectedEstadistica, value);
                if (_SelectedEstadistica != null)
                {
                    // Navigation is queued on the main thread, and IsBusy brackets it so the UI
                    // shows progress while the detail page is pushed.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;

                        var v = new StudentStatsDetailV();

                        InfoMicro = "";
                        // The detail page shares this instance, so it reads SelectedEstadistica
                        // and the list directly instead of receiving them as arguments.
                        v.BindingContext = this;
                        await NavHelper.NavigateToAsync(v);
                        OnPropertyChanged("ExistBack");

                        IsBusy = false;
                    });
                }
            }
        }

        public System.Windows.Input.ICommand VolverALista
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    NavigateBack.Execute(null);
                });
            }
        }

        public StudentStatsVM()
        {
            Title = MyResourcesX.Resources.ESTADISTICAS_ALUMNOS;

            // This subscribes to the shared session object, so a classroom change made anywhere in
            // the app reloads this list.
            SessionMobile.Current.PropertyChanged += this.StudentStatsVM_AulaChange;

            BackNavigated += BackNavigatedReceive;

            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await GetStats();
            });
        }

        private void StudentStatsVM_AulaChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is compared in lower case, so any casing of the active-classroom
            // name triggers the reload.
            if(e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetStats();
                });
            }
        }

        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            // Setting null still raises change notification but skips the navigation branch in the
            // setter, which clears the list highlight.
            SelectedEstadistica = null;

            OnPropertyChanged("ExistBack");
        }

        private async Task GetStats()
        {
            IsBusy = true;

            var req = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(req);
            var resp = await AppDataManager.GetEstadisticasAlumnos(req);

            // ErrorType 0 means success; on failure the previous list is kept and the error is
            // shown.
            if (resp.ErrorType == 0)
            {
                Estadisticas = resp.EstadisticasAlumnos;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
            }


            IsBusy = false;
        }
    }
}

/*
 * Fetches the exams still pending for the session's active classroom as soon as it is created and
 * exposes them as a list. Choosing an exam opens a confirmation page whose own view model is built
 * from that exam's id. The selection is cleared after the navigation finishes so the list can be
 * used again.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class EvaluationsPendingVM : ViewModelMenuBase
    {
        private List<EvaluationsPendingResult> _Examenes;
        public EvaluationsPendingResult _SelectedExamen;

        public List<EvaluationsPendingResult> Examenes
        {
            get { return _Examenes; }
            set
            {
                SetProperty(ref _Examenes, value);
            }
        }

        public EvaluationsPendingResult SelectedExamen
        {
            get { return _SelectedExamen; }
            set
            {
                SetProperty(ref _SelectedExamen, value);
                if (_SelectedExamen != null)
                {
                    // The exam id is read when the posted work runs, before the selection is
                    // cleared at its end, and IsBusy stays true for the whole navigation.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        var View = new ConfirmEvaluationV();
                        var ViewModel = new ConfirmEvaluationVM(_SelectedExamen.IdExamen);
                        View.BindingContext = ViewModel;
                        await NavHelper.NavigateToAsync(View);
                        // Raised after returning from the pushed page so that bindings re-read
                        // ExistBack. Clearing SelectedExamen then re-enters the setter with null,
                        // which does nothing.
                        OnPropertyChanged("ExistBack");
                        SelectedExamen = null;
                        IsBusy = false;
                    });
                }
            }
        }
        public ExamenConfirmacionResult ExamenConf { get; private set; }

        public EvaluationsPendingVM()
        {
            Title = MyResourcesX.Resources.EXAMENES_054;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetEvaluationPendings();
            });
        }

        private async Task GetEvaluationPendings()
        {
            IsBusy = true;
            var request = new APIRequestEvaluations();
            SessionMobile.Current.SetBasicRequest(request);
            // These are set after the shared session fields are filled, so the query asks for
            // pending exams of the session's active classroom.
            request.TipoConsulta = TipoConsultaEvaluacion.Examenes_Pendientes;
            request.IdAulaActiva = SessionMobile.Current.IdAulaActiva;
            var genEvaluationResponse = await AppDataManager.GetEvaluationsPending(request);
            if (genEvaluationResponse.ErrorType == ErrorType.SinError)
            {
                Examenes = genEvaluationResponse.ExamenesPendientes;
            }
            else
            {
                // On failure the previous list is kept and the error goes to the shared error
                // handler.
                IsError = true;
                this.Error = ErrorHandler.Create(genEvaluationResponse.ErrorType, genEvaluationResponse.Error, genEvaluationResponse.ErrorContent);
            }
            IsBusy = false;
        }
    }
}

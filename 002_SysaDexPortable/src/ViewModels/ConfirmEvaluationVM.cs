/*
 * Shows the confirmation page shown before an exam. It loads the exam's settings and the student's
 * previous grades, then builds the title and paragraph texts that explain the attempt rules. When
 * the exam allows only one attempt a day and one was already made today, only a refusal text is
 * filled in. The CompleteAuto command opens the exam page with a new CompleteAutoVM for the same
 * exam, and that view model starts loading and timing as soon as it is built.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.ViewModels
{    
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ConfirmEvaluationVM : Helpers.ViewModelMenuBase
    {
        private string _Nombre;
        private string _Title2;
        private string _Title3;
        /// <summary>
        /// P1 to P6 hold the paragraph texts that LoadEvaluationDetail builds for the view.
        /// </summary>
        private string _P1;
        private string _P2;
        private string _P3;
        private string _P4;
        private string _P5;
        private string _P6;

        private ExamenConfirmacionResult _Estructura;
        private HtmlWebViewSource _HtmlSource;

        public string Nombre { get { return _Nombre; } set { SetProperty(ref _Nombre, value); } }
        public string Title2 { get { return _Title2; } set { SetProperty(ref _Title2, value); } }
        public string Title3 { get { return _Title3; } set { SetProperty(ref _Title3, value); } }

        public string P1 { get { return _P1; } set { SetProperty(ref _P1, value); } }
        public string P2 { get { return _P2; } set { SetProperty(ref _P2, value); } }
        public string P3 { get { return _P3; } set { SetProperty(ref _P3, value); } }
        public string P4 { get { return _P4; } set { SetProperty(ref _P4, value); } }
        public string P5 { get { return _P5; } set { SetProperty(ref _P5, value); } }
        public string P6 { get { return _P6; } set { SetProperty(ref _P6, value); } }

        public int IdExamen { get; set; }
        public ExamenConfirmacionResult Estructura { get { return _Estructura; } set { SetProperty(ref _Estructura, value); } }
        public HtmlWebViewSource HtmlSource { get { return _HtmlSource; } set { SetProperty(ref _HtmlSource, value); } }

        /// <summary>
        /// Goes back through the base class's NavigateBack command.
        /// </summary>
        public ICommand Volver
        {
            get
            {
                return new Command(() =>
                {
                    NavigateBack.Execute(null);
                });
            }
        }

        /// <summary>
        /// IsBusy stays set until the navigation is awaited. The new CompleteAutoVM begins loading
        /// the exam and registering its start in its constructor.
        /// </summary>
        public ICommand CompleteAuto
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    CompleteAutoV view = new CompleteAutoV();
                    CompleteAutoVM viewModel = new CompleteAutoVM(IdExamen);
                    view.BindingContext = viewModel;
                    await NavHelper.NavigateToAsync(view);
                    IsBusy = false;
                });
            }
        }

        public ConfirmEvaluationVM(int idExamen)
        {
            Title = MyResourcesX.Resources.EXAMENES_072;
            IdExamen = idExamen;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadEvaluationDetail();
            });
        }

        /// <summary>
        /// Requests the confirmation data with Examen_Confirmacion. On error it only sets IsError
        /// and Error, so every text stays empty.
        /// </summary>
        private async Task LoadEvaluationDetail()
        {
            IsBusy = true;
            var request = new APIRequestEvaluations();
            SessionMobile.Current.SetBasicRequest(request);
            request.TipoConsulta = TipoConsultaEvaluacion.Examen_Confirmacion;
            request.IdAulaActiva = SessionMobile.Current.IdAulaActiva;
            request.IdExamen = IdExamen;
            var response = await AppDataManager.GetEvaluationsPending(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                Estructura = response.Examen;
                var examen = Estructura;

                var result = true;
                // Only the first entry in Notas is checked. A grade with no date counts as
                // 1900-01-01, so it never matches today.
                if (examen.Examen.SoloUnIntentoAlDia)
                {
                    if (examen.Notas != null && examen.Notas.Count > 0)
                    {
                        var fecha = examen.Notas[0].fechanota.GetValueOrDefault(new DateTime(1900, 01, 01));
                        result = !(fecha.Date == DateTime.Today);
                    }
                    // The attempt was already used today, so only Title2 and P1 are set and P2 to
                    // P6 stay unset.
                    if(!result)
                    {
                        Title2 = MyResourcesX.Resources.EXAMEN_DE_244 + " " + examen.Examen.nombre;
                        P1 = MyResourcesX.Resources.USTED_YA_UTILIZO_EL_INTENTO_QUE_TIE_245;
                    }
                }
                if(result)
                {
                    Title2 = MyResourcesX.Resources.USTED_ESTA_POR_ACCEDER_AL_EXAMEN_DE_246 + " " + examen.Examen.nombre;
                    Title3 = MyResourcesX.Resources.ATENCION_MUY_IMPORTANTE___LEER_ANTE_356;
                    P1 = MyResourcesX.Resources.RECUERDE_QUE_EL_SOLO_INGRESO_AL_MIS_247 +
                        (examen.Examen.SoloUnIntentoAlDia ? MyResourcesX.Resources.UNICAMENTE_PODRA_REALIZAR_1_UN_INTE_248 : MyResourcesX.Resources.NO_HAY_RESTRICCIONES_DE_INTENTOS_PO_249);
                    // The question count is the sum of the difficult, easy and medium counts; for
                    // example, 5 + 10 + 5 gives 20. The duration is shown in minutes as stored.
                    P2 = MyResourcesX.Resources.EL_EXAMEN_CONSTA_DE_250 + " " + (examen.Examen.cantpregdificil + examen.Examen.cantpregfacil + examen.Examen.cantpregmedia) + " " + MyResourcesX.Resources.PREGUNTAS_Y_TIENE_UNA_DURACION_DE_251 + " " + examen.Examen.Tiempo + " " + MyResourcesX.Resources.MINUTOS_252;
                    // The attempts text changes when previous grades exist: the number of grades
                    // is shown as attempts used out of NroIntentos.
                    if (examen.Notas == null || examen.Notas.Count == 0)
                    {
                        P3 = MyResourcesX.Resources.HASTA_EL_MOMENTO_USTED_NO_HA_UTILIZ_254 + " " + examen.Examen.NroIntentos.ToString() + " " + MyResourcesX.Resources.INTENTOS_QUE_POSEE_255;
                    }
                    else
                    {
                        P3 = MyResourcesX.Resources.HASTA_EL_MOMENTO_USTED_HA_UTILIZADO_256 + " " + examen.Notas.Count.ToString() + " " + MyResourcesX.Resources.DE_LOS_257 + " " + examen.Examen.NroIntentos.ToString() + " " + MyResourcesX.Resources.INTENTOS_QUE_POSEE_258;
                    }
                    P4 = MyResourcesX.Resources.EL_USO_EFECTIVO_DE_LOS_MISMOS_DEPEN_357;
                    P5 = MyResourcesX.Resources.LA_NOTA_MINIMA_PARA_APROBAR_ES_259 + " " + examen.Examen.NotaMinima.ToString() + ". " + MyResourcesX.Resources.SI_POR_ALGUN_MOTIVO_NO_PUEDE_TERMIN_260;
                    P6 = MyResourcesX.Resources.NOTA_SI_USTED_DECIDIERA_UTILIZAR_MA_358;
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }                       

            IsBusy = false;
        }
    }
}

/*
 * Runs a timed exam. The constructor loads the exam structure and registers its start with the
 * server, and only after that start succeeds does a one-second timer begin. While the exam runs,
 * Refresh and SelectedRespuesta keep the answered count and the progress values current. The exam
 * is submitted either by the TerminarExamen command or by the timer when time runs out.
 * SaveEvaluation sets Resultado, which also stops the timer, and then shows the result view bound
 * to this same object.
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
    public class CompleteAutoVM : Helpers.ViewModelMenuBase
    {
        /// <summary>
        /// Backing fields for the bindable properties below; each setter goes through SetProperty
        /// so bound views are notified.
        /// </summary>
        private string _Nombre;
        private string _Title2;
        private string _Title3;
        private EstructuraNivelPregunta _Estructura;

        private int _tiempo;
        private int _tiempoTranscurrido;
        public int _cantPreguntas;
        public int _cantPreguntasContestadas;
        public int _cantPreguntasSinContestar;

        private EXAMENRESPUESTA _SelectedRespuesta;
        private EXAMENPREGUNTA _SelectedPregunta;
        public ExamenGradeResult _resultado;

        public string Nombre { get { return _Nombre; } set { SetProperty(ref _Nombre, value); } }
        public string Title2 { get { return _Title2; } set { SetProperty(ref _Title2, value); } }
        public string Title3 { get { return _Title3; } set { SetProperty(ref _Title3, value); } }

        public int IdExamen { get; set; }
        public EstructuraNivelPregunta Estructura { get { return _Estructura; } set { SetProperty(ref _Estructura, value); } }

     
        public int Tiempo { get { return _tiempo; } set { SetProperty(ref _tiempo, value); } }
        /// <summary>
        /// Seconds elapsed since the timer started; setting it also raises change notices for the
        /// three remaining-time properties derived from it.
        /// </summary>
        public int TiempoTranscurrido
        {
            get { return _tiempoTranscurrido; }
            set
            {
                SetProperty(ref _tiempoTranscurrido, value);
                OnPropertyChanged("ProgressTiempoRestante");
                OnPropertyChanged("TiempoRestante");
                OnPropertyChanged("TiempoRestanteStr");
            }
        }
        /// <summary>
        /// Remaining seconds; for example, a Tiempo of 600 and 150 elapsed gives 450.
        /// </summary>
        public int TiempoRestante { get { return Tiempo - TiempoTranscurrido; } }
        /// <summary>
        /// Formats the remaining seconds as minutes and seconds: 125 seconds gives minutes 2 and
        /// seconds 5, the seconds being passed through Varios.CerosIzq with width 2.
        /// </summary>
        public string TiempoRestanteStr
        {
            get
            {
                var minutos = TiempoRestante / 60;
                var segundos = TiempoRestante % 60;
                return minutos + ":" + Varios.CerosIzq(segundos, 2);
            }
        }
        /// <summary>
        /// Keeps one answer per question and recounts the answered questions. Each selected answer
        /// belonging to question IdPregunta, other than IdRespuesta, is cleared. Then every
        /// question with at least one selected answer adds one to the total. The work is queued on
        /// the main thread, so the counts change after this method returns.
        /// </summary>
        public void Refresh(int IdPregunta, int IdRespuesta)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                int total = 0;
                foreach (var pregunta in Estructura.Preguntas)
                {
                    bool seleccionada = false;
                    foreach (var respuesta in pregunta.Respuestas)
                    {
                        if (respuesta.IsSelected)
                        {
                            if (IdPregunta == respuesta.idexamenpregunta && IdRespuesta != respuesta.idexamenrespuesta)
                                respuesta.IsSelected = false;
                        }
                        if (respuesta.IsSelected)
                        {
                            seleccionada = true;
                        }
                    }

                    if (seleccionada)
                        total++;
                }

                // Replaces the running count with the recount, so increments made by
                // SelectedRespuesta are corrected here.
                CantPreguntasContestadas = total;
                OnPropertyChanged("ProgressPreguntas");
            });
        }


        public int CantPreguntas
        {
            get { return _cantPreguntas; }
            set { SetProperty(ref _cantPreguntas, value); }
        }
        /// <summary>
        /// Also recomputes the unanswered count from the backing fields, so CantPreguntas must
        /// already be set; LoadEvaluation sets it before resetting this to 0.
        /// </summary>
        public int CantPreguntasContestadas
        {
            get { return _cantPreguntasContestadas; }
            set
            {
                SetProperty(ref _cantPreguntasContestadas, value);
                CantPreguntasSinContestar = _cantPreguntas - _cantPreguntasContestadas;
            }
        }
        public int CantPreguntasSinContestar
        {
            get { return _cantPreguntasSinContestar; }
            set { SetProperty(ref _cantPreguntasSinContestar, value); }
        }

        /// <summary>
        /// Each assignment adds one to the answered count, even when the new answer is for an
        /// already answered question; Refresh recounts from the selection flags.
        /// </summary>
        public EXAMENRESPUESTA SelectedRespuesta
        {
            get { return _SelectedRespuesta; }
            set
            {
                SetProperty(ref _SelectedRespuesta, value);
                CantPreguntasContestadas++;
                OnPropertyChanged("ProgressPreguntas");
            }
        }
        public EXAMENPREGUNTA SelectedPregunta
        {
            get { return _SelectedPregunta; }
            set
            {
                SetProperty(ref _SelectedPregunta, value);
            }
        }

        /// <summary>
        /// Fraction of questions answered, with a divisor of 1 when there are no questions; 3
        /// answered out of 4 gives 0.75.
        /// </summary>
        public double ProgressPreguntas
        {
            get
            {
                return Convert.ToDouble(CantPreguntasContestadas) / Convert.ToDouble(CantPreguntas == 0 ? 1 : CantPreguntas);
            }
        }
        public double ProgressTiempo
        {
            get
            {
                return Convert.ToDouble(TiempoTranscurrido) / Convert.ToDouble(Tiempo == 0 ? 1 : Tiempo);
            }
        }

        public ExamenGradeResult Resultado
        {
            get { return _resultado; }
            set { SetProperty(ref _resultado, value); }
        }

        /// <summary>
        /// Fraction of time left, with a divisor of 1 when Tiempo is 0; 150 of 600 seconds elapsed
        /// gives 0.75.
        /// </summary>
        public double ProgressTiempoRestante
        {
            get
            {
                return Convert.ToDouble((Tiempo - TiempoTranscurrido)) / Convert.ToDouble(Tiempo == 0 ? 1 : Tiempo);
            }
        }

        /// <summary>
        /// Asks for confirmation first; only when the user picks OK is SaveEvaluation queued on the
        /// main thread.
        /// </summary>
        public ICommand TerminarExamen
        {
            get
            {
                return new Command(async () =>
                {
                    if (await App.Current.MainPage.DisplayAlert("Alert", MyResourcesX.Resources.APP_CONFIRMA_FINALIZACION_EXAMEN, "OK", MyResourcesX.Resources.CANCELAR_112))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await SaveEvaluation();
                        });
                    }
                });
            }
        }

        public ICommand IrACalificaciones
        {
            get
            {
                return new Command(async () =>
                {
                    NavHelper.NavigateTo(new Views.GradesV());
                });
            }
        }

        /// <summary>
        /// Identifier returned by the server when the exam start is registered; SaveEvaluation
        /// sends it back with the final answers.
        /// </summary>
        public int IdAlumnoNota { get; private set; }

        /// <summary>
        /// Back navigation is disabled for the exam. Loading is queued on the main thread, so
        /// Estructura stays null until LoadEvaluation finishes.
        /// </summary>
        public CompleteAutoVM(int idExamen)
        {
            Title = MyResourcesX.Resources.EXAMENES_072;
            IdExamen = idExamen;
            BackEnabled = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadEvaluation();
            });
        }

        /// <summary>
        /// Makes two server calls in order: it fetches the structure with Examen_Estructura, then
        /// registers the start with Inicio. An error from either call sets IsError and Error, and
        /// the timer is not started.
        /// </summary>
        private async Task LoadEvaluation()
        {
            IsBusy = true;

            APIRequestEvaluations request = new APIRequestEvaluations();
            SessionMobile.Current.SetBasicRequest(request);            
            request.TipoConsulta = TipoConsultaEvaluacion.Examen_Estructura;
            request.IdAulaActiva = SessionMobile.Current.IdAulaActiva;
            request.IdExamen = IdExamen;

            var response = await AppDataManager.GetEvaluationsPending(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                Estructura = response.Estructura;
                // Exam duration comes from the first entry of Examenes, in minutes, and defaults
                // to 0 when absent. With 0, the first timer tick already submits the exam.
                Tiempo = Estructura.Examenes[0].Tiempo.GetValueOrDefault(0) * 60; //Convertimos a segundos
                TiempoTranscurrido = 0;

                CantPreguntas = Estructura.Preguntas.Count;
                Nombre = Estructura.Examenes[0].nombre;

                CantPreguntasContestadas = 0;

                APIRequestEvaluationsSave requestSave = new APIRequestEvaluationsSave();
                SessionMobile.Current.SetBasicRequest(requestSave);
                requestSave.IdAulaActiva = SessionMobile.Current.IdAulaActiva;
                requestSave.IdExamen = IdExamen;
                requestSave.TipoAccion = TipoAccionEvaluacion.Inicio; // Iniciamos la evaluación

                var responseSave = await AppDataManager.SaveExamen(requestSave);
                if (responseSave.ErrorType == ErrorType.SinError)
                {
                    IdAlumnoNota = responseSave.IdAlumnoNota;
                    //Iniciamos el cronometro
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        // Stops once the exam has been sent and has its result.
                        if (Resultado != null)
                            return false;
                        TiempoTranscurrido++;

                        if (TiempoTranscurrido < Tiempo)
                            return true;

                        SaveEvaluation();
                        return false;
                    });
                }
                else
                {
                    IsError = true;
                    Error = ErrorHandler.Create(responseSave.ErrorType, responseSave.Error, responseSave.ErrorContent);
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }


            IsBusy = false;
        }

        /// <summary>
        /// Sends the final answers with the Fin action. On success, Resultado is set, which stops
        /// the timer. On failure only Error is set, and Resultado stays null.
        /// </summary>
        private async Task SaveEvaluation()
        {
            IsBusy = true;
            APIRequestEvaluationsSave requestSave = new APIRequestEvaluationsSave();
            SessionMobile.Current.SetBasicRequest(requestSave);
            requestSave.IdAulaActiva = SessionMobile.Current.IdAulaActiva;
            requestSave.IdAlumnoNota = IdAlumnoNota;
            requestSave.IdExamen = IdExamen;
            requestSave.respuestas = Estructura;
            requestSave.TipoAccion = TipoAccionEvaluacion.Fin; // Finalizamos la evaluación

            // Fills RespuestaSeleccionada on the questions of Estructura, the object also assigned
            // to respuestas, before SaveExamen is called.
            FillRespuestasSelected(Estructura);

            var responseSave = await AppDataManager.SaveExamen(requestSave);
            if (responseSave.ErrorType == ErrorType.SinError)
            {
                Resultado = responseSave.Resultado;
                var completeResultado = new CompleteAutoResultV();
                Title = MyResourcesX.Resources.NOTA_218;
                InfoMicro = "";
                // The result page is bound to this view model, so it reads Resultado and the other
                // values from it; NavigateClearTo is used so the exam page is not returned to.
                completeResultado.BindingContext = this;
                NavHelper.NavigateClearTo(completeResultado);
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(responseSave.ErrorType, responseSave.Error, responseSave.ErrorContent);
            }


            IsBusy = false;
        }

        /// <summary>
        /// For each question, the last selected answer in list order becomes RespuestaSeleccionada.
        /// A question with no selected answer keeps its existing value.
        /// </summary>
        private void FillRespuestasSelected(EstructuraNivelPregunta estructura)
        {
            foreach (var pregunta in estructura.Preguntas)
            {
                foreach (var respPregunta in pregunta.Respuestas)
                {
                    if (respPregunta.IsSelected)
                    {
                        pregunta.RespuestaSeleccionada = respPregunta.idexamenrespuesta;
                    }
                }
            }
        }
    }
}

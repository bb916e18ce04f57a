/*
 * Lists student grades of one status and lets the user narrow them by text, open one for grading,
 * or move the checked ones to another status. Choosing a status filter reloads _NotasBase from the
 * server. The search text then filters copies of that base into Notas, which the view shows. Each
 * command asks for confirmation, sends the checked ids with the target status, and reloads when
 * the save succeeds. Coming back to this page, or returning from a qualify page opened here, also
 * reloads through BackNavigatedReceive.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.DataManagers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ChangeStateGradeVM : ViewModelMenuBase
    {
        #region Attributes
        private string _TextoBusqueda;
        /// <summary>
        /// Holds the unfiltered server result, and filtering always copies from it, so clearing the
        /// search restores every row.
        /// </summary>
        private List<NotasCambioEstadoViewModel> _NotasBase = new List<NotasCambioEstadoViewModel>();
        /// <summary>
        /// Holds the rows on show, and the commands read their Selected flags.
        /// </summary>
        private List<NotasCambioEstadoViewModel> _Notas = new List<NotasCambioEstadoViewModel>();
        private NotasCambioEstadoViewModel _NotaSelected;
        private List<DataListBox> _FiltroNotas;
        private DataListBox _FiltroNotaselected;
        #endregion

        #region Properties
        public string TextoBusqueda
        {
            get => _TextoBusqueda;
            set
            {
                SetProperty(ref _TextoBusqueda, value);
                // Blank text shows everything. Otherwise a row stays when its name, classroom or
                // student contains the lowered text, so "mat" keeps a classroom named
                // "Matematica".
                if (string.IsNullOrWhiteSpace(_TextoBusqueda))
                    Notas = _NotasBase.ToList();
                else
                {
                    var fb = _TextoBusqueda.ToLower();
                    Notas = _NotasBase.Where(n => n.Nombre.ToLower().Contains(fb) || n.Aula.ToLower().Contains(fb) || n.Alumno.ToLower().Contains(fb)).ToList();
                }
            }
        }
        public List<NotasCambioEstadoViewModel> Notas
        {
            get => _Notas;
            set
            {
                SetProperty(ref _Notas, value);
                if (_Notas != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Notas.Count());
                else
                    InfoMicro = "";
            }
        }
        public NotasCambioEstadoViewModel NotaSelected
        {
            get => _NotaSelected;
            set
            {
                SetProperty(ref _NotaSelected, value);
                // Opens the qualify page for the picked row. Resetting NotaSelected to null
                // afterwards re-enters this setter, which then does nothing, and the same row can
                // be picked again.
                if (_NotaSelected != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        var page = new QualifyVM(true)
                        {
                            SubTitle2 = MyResourcesX.Resources.CALIFICAR_NOTAS_DEL_ALUMNO + ": " + _NotaSelected.Alumno
                        };
                        // When the qualify page navigates back, this list is reloaded so that it
                        // shows any status change.
                        page.BackNavigated += BackNavigatedReceive;
                        await page.CallNota(_NotaSelected.IdAlumnoAula, _NotaSelected.IdAlumnoNota);
                        NotaSelected = null;
                        InfoMicro = "";
                        IsBusy = false;
                    });
                }
            }
        }
        public List<DataListBox> FiltroNotas 
        {
            get => _FiltroNotas;
            set => SetProperty(ref _FiltroNotas, value);
        }
        public DataListBox FiltroNotaselected
        {
            get => _FiltroNotaselected;
            set
            {
                SetProperty(ref _FiltroNotaselected, value);
                // Every set reloads the list on the main thread, including the one made in
                // Initialize.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    await LoadNotas();
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Command
        public ICommand Confirmar
        {
            get
            {
                return new Command(async () =>
                {
                    // Nothing happens unless at least one visible row is checked. Rows hidden by
                    // the search are not sent.
                    if (Notas.Where(c => c.Selected == true).Count() > 0)
                    {
                        // DisplayAlert returns true for OK and false for Cancelar.
                        var confirm = await Application.Current.MainPage.DisplayAlert(MyResourcesX.Resources.ESTADO_NOTA, MyResourcesX.Resources.APP_DESEA_CONFIRMAR_NOTAS, "OK", "Cancelar");
                        if (confirm == true)
                        {
                            IsBusy = true;
                            await ChangeStatus(EstadosNota.Confirmada);
                            IsBusy = false;
                        }
                    }
                });
            }
        }
        public ICommand Rechazar
        {
            get
            {
                return new Command(async () =>
                {
                    if (Notas.Where(c => c.Selected == true).Count() > 0)
                    {
                        var confirm = await Application.Current.MainPage.DisplayAlert(MyResourcesX.Resources.ESTADO_NOTA, MyResourcesX.Resources.APP_DESEA_RECHAZAR_NOTAS, "OK", "Cancelar");
                        if (confirm == true)
                        {
                            IsBusy = true;
                            await ChangeStatus(EstadosNota.Rechazada);
                            IsBusy = false;
                        }
                    }
                });
            }
        }
        public ICommand VolverAPendiente
        {
            get
            {
                return new Command(async () =>
                {
                    if (Notas.Where(c => c.Selected == true).Count() > 0)
                    {
                        var confirm = await Application.Current.MainPage.DisplayAlert(MyResourcesX.Resources.ESTADO_NOTA, MyResourcesX.Resources.APP_DESEA_VOLVER_A_PEND_NOTAS, "OK", "Cancelar");
                        if (confirm == true)
                        {
                            IsBusy = true;
                            await ChangeStatus(EstadosNota.Pendiente);
                            IsBusy = false;
                        }
                    }
                });
            }
        }
        #endregion

        #region Constructor
        public ChangeStateGradeVM()
        {
            Initialize();
        }
        #endregion

        #region Methods
        public void Initialize()
        {
            Title = MyResourcesX.Resources.CALIFICACIONES_CAMBIO_ESTADO;

            FiltroNotas = Constants.GetEstadosNota();
            // Starts on the pending status, and this assignment triggers the first load through
            // the setter.
            FiltroNotaselected = FiltroNotas.Where(f => f.Id == (int)EstadosNota.Pendiente).FirstOrDefault();

            // Back navigation of this page reloads the grades.
            BackNavigated += BackNavigatedReceive;
        }
        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            CallLoadNotas();
        }
        public void CallLoadNotas()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadNotas();
            });
        }
        private async Task LoadNotas()
        {
            // API REQUEST
            var rq = new APIRequestGradesStatus();
            // SETEA REQUEST BASICO
            SessionMobile.Current.SetBasicRequest(rq);
            // Sent together with the status id of the chosen filter, which is cast from the list
            // box Id.
            rq.DiasAtrasConfirmadas = Constants.MAX_DIAS_ATRAS_NOTAS_CONFIRMADAS;
            rq.IdEstadoNota = (EstadosNota)FiltroNotaselected.Id;

            GradesStatusAPIResponse os = await AppDataManager.GetGradesStatus(rq);
            if (os.ErrorType == ErrorType.SinError)
            {
                // Notas receives a full copy of the new base, so the current search text is not
                // applied again until it changes.
                _NotasBase = os.Notas;
                Notas = _NotasBase.ToList();
            }
            else
            {
                // On error, the current list stays as it is.
                IsError = true;
                Error = ErrorHandler.Create(os.ErrorType, os.Error, os.ErrorContent);
            }
        }
        private async Task ChangeStatus(EstadosNota estadoDestino)
        {
            // API REQUEST
            var rq = new APIRequestGradesStatusChange();
            // SETEA REQUEST BASICO
            SessionMobile.Current.SetBasicRequest(rq);

            rq.IdEstadoNota = estadoDestino;
            // Keeps a reference to the shown rows while Notas is nulled, which empties the view
            // and clears the count during the call.
            var copyList = Notas;

            Notas = null;
            var lstIds = new List<int>();
            // Collects the ids of checked rows and unchecks them. With three rows where the first
            // and third are checked, two ids are sent.
            foreach (var f in copyList)
            {
                if (f.Selected)
                {
                    lstIds.Add(f.IdAlumnoNota);
                    f.Selected = false;
                }
            }

            rq.IdsAlumnoNota = lstIds;

            GradesStatusChangedAPIResponse ps = await AppDataManager.SetGradesStatus(rq);
            // The kept rows come back, unchecked, until the list is reloaded.
            Notas = copyList;
            if (ps.ErrorType == ErrorType.SinError)
            {
                // A call without a transport error can still report Saved as false, and that case
                // shows the same kind of error. Only a successful save reloads.
                if (ps.Saved)
                    await LoadNotas();
                else
                {
                    IsError = true;
                    Error = ErrorHandler.Create(ps.ErrorType, ps.Error, ps.ErrorContent);
                }
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(ps.ErrorType, ps.Error, ps.ErrorContent);
            }
        }
        #endregion
    }
}

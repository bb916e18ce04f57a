/*
 * Drives a three-level grading flow: the students of the active classroom, one student's grades,
 * and a detail page that creates, edits or deletes one grade. The same instance is the
 * BindingContext of every page it pushes, so all three pages share its state, and
 * ProfundidadVistas tracks how deep the stack is. Data comes from AppDataManager through requests
 * stamped by SessionMobile.SetBasicRequest; a failed call sets IsError and Error and leaves the
 * lists as they were. On the detail page the N* properties mirror each edit into NotaDetallada,
 * which SaveNota sends as a whole and DeleteNota uses for its id.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// Preserve(AllMembers = true) keeps the linker from stripping members that are reached only
    /// through data binding.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class QualifyVM : ViewModelMenuBase
    {
        #region prop
        /// <summary>
        /// Counts the pages pushed above the student list. CallNota, the SelectedAlumno setter and
        /// NuevaNota add one after navigating, and BackNavigatedReceive takes one away; 0 means the
        /// student list is on top.
        /// </summary>
        private int _ProfundidadVistas;
        public int ProfundidadVistas
        {
            get { return _ProfundidadVistas; }
            set
            {
                SetProperty(ref _ProfundidadVistas, value);
            }
        }


        /// <summary>
        /// Messages shown on the detail page: the joined validation errors from SaveNota or the
        /// error text from DeleteNota. Both clear it before calling the server.
        /// </summary>
        private string _ValidErrors = "";
        public string ValidErrors
        {
            get { return _ValidErrors; }
            set
            {
                SetProperty(ref _ValidErrors, value);
            }
        }

        private string _NNombre = "";
        public string NNombre
        {
            get
            {
                return _NNombre;
            }
            set
            {
                SetProperty(ref _NNombre, value);
                // Like every N* setter that follows except NFechaHora, this copies the value into
                // NotaDetallada. NotaDetallada must therefore be set before any of these setters
                // runs, or the copy dereferences null.
                NotaDetallada.Nombre = _NNombre;
            }
        }

        private string _NApellidoNombreAlumno = "";
        public string NApellidoNombreAlumno
        {
            get
            {
                return _NApellidoNombreAlumno;
            }
            set
            {                
                SetProperty(ref _NApellidoNombreAlumno, value);
                NotaDetallada.ApellidoNombreAlumno = _NApellidoNombreAlumno;
            }
        }


        private string _NClave = "";
        public string NClave
        {
            get
            {
                return _NClave;
            }
            set
            {
                SetProperty(ref _NClave, value);
                NotaDetallada.Clave = _NClave;
            }
        }


        private string _NComentario = "";
        public string NComentario
        {
            get
            {
                return _NComentario;
            }
            set
            {
                // The check runs before SetProperty because afterwards the field already holds the
                // new text. Any change of text stamps the comment with the current time, and
                // LlenarParaEdicion bypasses this setter so that loading a grade does not stamp
                // it.
                if(_NComentario != value)
                    NFechaHoraComentario = DateTime.Now;
                SetProperty(ref _NComentario, value);
                NotaDetallada.Comentario = _NComentario;
            }
        }

        private DateTime _NFechaHoraComentario;
        public DateTime NFechaHoraComentario
        {
            get
            {
                return _NFechaHoraComentario;
            }
            set
            {
                SetProperty(ref _NFechaHoraComentario, value);
                NotaDetallada.FechaHoraComentario = _NFechaHoraComentario;
            }
        }

        private DateTime _NFecha;
        public DateTime NFecha
        {
            get
            {
                return _NFecha;
            }
            set
            {
                SetProperty(ref _NFecha, value);
                NotaDetallada.Fecha = _NFecha;
                
            }
        }

        /// <summary>
        /// Unlike the other N* properties, NFechaHora is not copied into NotaDetallada; only NFecha
        /// reaches the grade that is saved.
        /// </summary>
        public DateTime _NFechaHora;
        public DateTime NFechaHora
        {
            get
            {
                return _NFechaHora;
            }
            set
            {
                SetProperty(ref _NFechaHora, value);
            }
        }



        /// <summary>
        /// The grade value. LlenarParaEdicion sets 6 for a new grade and the stored value
        /// otherwise.
        /// </summary>
        private float _NNota;
        public float NNota
        {
            get
            {
                return _NNota;
            }
            set
            {
                SetProperty(ref _NNota, value);
                NotaDetallada.Nota = _NNota;
            }
        }

        private bool _NNotaAnulada;
        public bool NNotaAnulada
        {
            get
            {
                return _NNotaAnulada;
            }
            set
            {
                SetProperty(ref _NNotaAnulada, value);
                NotaDetallada.NotaAnulada = _NNotaAnulada;
            }
        }


        private bool _NEditable;
        public bool NEditable
        {
            get
            {
                return _NEditable;
            }
            set
            {
                SetProperty(ref _NEditable, value);
                NotaDetallada.Editable = _NEditable;
            }
        }

        /// <summary>
        /// Computed with no notification of its own, so SaveNota and DeleteNota raise it each time
        /// they change IsBusy.
        /// </summary>
        public bool IsVisiblePWD
        {
            get
            {
                return !IsBusy && NEditable;
            }
        }

        private int _NIdAlumnoNota;
        public int NIdAlumnoNota
        {
            get
            {
                return _NIdAlumnoNota;
            }
            set
            {
                SetProperty(ref _NIdAlumnoNota, value);
                NotaDetallada.IdAlumnoNota = _NIdAlumnoNota;
            }
        }



        private int? _NIdResultadoCursada;
        public int? NIdResultadoCursada
        {
            get
            {
                return _NIdResultadoCursada;
            }
            set
            {
                SetProperty(ref _NIdResultadoCursada, value);
                NotaDetallada.IdResultadoCursada = _NIdResultadoCursada;
            }
        }


        private int? _NIdEstadoNota;
        public int? NIdEstadoNota
        {
            get
            {
                return _NIdEstadoNota;
            }
            set
            {
                SetProperty(ref _NIdEstadoNota, value);
                NotaDetallada.IdEstadoNota = _NIdEstadoNota;
            }
        }


        private int? _NIdTipoNota;
        public int? NIdTipoNota
        {
            get
            {
                return _NIdTipoNota;
            }
            set
            {
                SetProperty(ref _NIdTipoNota, value);
                NotaDetallada.IdTipoNota = _NIdTipoNota;
            }
        }


        private string _SubTitle = "";
        public string SubTitle
        {
            get { return _SubTitle; }
            set
            {
                SetProperty(ref _SubTitle, value);
            }
        }

        private string _SubTitle2 = "";
        public string SubTitle2
        {
            get { return _SubTitle2; }
            set
            {
                SetProperty(ref _SubTitle2, value);
            }
        }

        

        /// <summary>
        /// Besides storing the list, this puts its count in InfoMicro through K_INFO_MICRO_DEFAULT;
        /// for example, 5 grades format that text with 5. A null list empties InfoMicro.
        /// </summary>
        private List<NotasAlumnoResult> _Notas;
        public List<NotasAlumnoResult> Notas
        {
            get
            {
                return _Notas;
            }
            set
            {
                SetProperty(ref _Notas, value);
                if (_Notas != null)                
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, Notas.Count());
                else
                    InfoMicro = "";
            }
        }

        private NotasAlumnoResult _SelectedNota;
        public NotasAlumnoResult SelectedNota
        {
            get
            {
                return _SelectedNota;
            }
            set
            {
                // Only a grade newly chosen opens: a list page left earlier and still bound hands
                // the same one back.
                if (SetProperty(ref _SelectedNota, value) && _SelectedNota != null)
                {
                    // The setter returns at once, and loading and pushing the detail page run
                    // later on the UI thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CallNota(IdAlumnoAula, _SelectedNota.IdAlumnoNota);
                    });                    
                }
            }
        }

        /// <summary>
        /// Loads the grade, binds a new QualifyDetailV to this instance, pushes it and raises the
        /// depth. The parameter hides the field of the same name, so this.IdAlumnoAula stores it
        /// for SaveNota. IsBusy drops only after navigation has finished.
        /// </summary>
        public async Task CallNota(int IdAlumnoAula, int IdAlumnoNota)
        {
            IsBusy = true;
            this.IdAlumnoAula = IdAlumnoAula;
            await GetNotaDetallada(IdAlumnoAula, IdAlumnoNota);

            QualifyDetailV vernotas = new QualifyDetailV();
            InfoMicro = "";
            vernotas.BindingContext = this;

            await NavHelper.NavigateToAsync(vernotas);

            OnPropertyChanged(nameof(ExistBack));
            ProfundidadVistas++;
            IsBusy = false;
        }

        /// <summary>
        /// The student-in-classroom id of the student being graded. SaveNota writes it into the
        /// grade, and the SelectedAlumno setter and CallNota set it.
        /// </summary>
        public int IdAlumnoAula = 0;

        private List<AlumnosResult> _Alumnos ;
        public List<AlumnosResult> Alumnos
        {
            get
            {
                return _Alumnos;
            }
            set
            {
                SetProperty(ref _Alumnos, value);
                // This follows the same InfoMicro rule as Notas, counting students.
                if(_Alumnos!=null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, Alumnos.Count());
                else
                    InfoMicro = "";
            }
        }

        private AlumnosResult _SelectedAlumno;
        public AlumnosResult SelectedAlumno
        {
            get
            {
                return _SelectedAlumno;
            }
            set
            {
                // The result of SetProperty is not checked, so any non-null assignment, even the
                // current student again, loads that student's grades and pushes a grades page.
                SetProperty(ref _SelectedAlumno, value);
                if(_SelectedAlumno!=null)
                    Device.BeginInvokeOnMainThread( async () =>
                    {
                        IsBusy = true;
                        QualifyGradesV vernotas = new QualifyGradesV();

                        // The field must be set before GetNotas so that a later CallNota or
                        // SaveNota uses this student.
                        IdAlumnoAula = _SelectedAlumno.IdAlumnoAula;
                        InfoMicro = "";
                        vernotas.BindingContext = this;

                        // The grades are fetched before navigation, so the page appears with its
                        // list filled.
                        await GetNotas(IdAlumnoAula, _SelectedAlumno.NombreCompleto);

                        await NavHelper.NavigateToAsync(vernotas);

                        OnPropertyChanged(nameof(ExistBack));
                        IsBusy = false;
                        ProfundidadVistas++;

                        // This raises a change for IdTipoNota by name as a plain string.
                        OnPropertyChanged("IdTipoNota");
                    });
            }
        }

        /// <summary>
        /// Passing true skips Initialize: no subscription to session or back-navigation events and
        /// no student load, only the title.
        /// </summary>
        public QualifyVM(bool NotLoad)
        {
            if(!NotLoad)
                Initialize();
            Title = MyResourcesX.Resources.CALIFICAR;
        }

        public QualifyVM()
        {
            Initialize();
        }

        /// <summary>
        /// Hooks the class to active-classroom changes and to back navigation, then queues the
        /// first student load on the UI thread so the constructor does not wait for the server.
        /// </summary>
        private void Initialize()
        {           
            Title = MyResourcesX.Resources.CALIFICAR;
            SessionMobile.Current.PropertyChanged += VM_AulaChange;
            BackNavigated += BackNavigatedReceive;
            
            Device.BeginInvokeOnMainThread(async () =>
            {                
                await GetAlumnos();
            });
        }

        /// <summary>
        /// The grade object from the server. GetNotaDetallada replaces it, the N* setters write
        /// into it, and SaveNota sends it.
        /// </summary>
        private NuevaNotaViewModel _NotaDetallada;
        public NuevaNotaViewModel NotaDetallada
        {
            get
            {
                return _NotaDetallada;
            }
            set
            {
                SetProperty(ref _NotaDetallada, value);
            }
        }


        private List<DataListBox> _TiposNota;
        public List<DataListBox> TiposNota
        {
            get
            {
                return _TiposNota;
            }
            set
            {
                SetProperty(ref _TiposNota, value);
            }
        }

        private List<DataListBox> _EstadosNota;
        public List<DataListBox> EstadosNota
        {
            get
            {
                return _EstadosNota;
            }
            set
            {
                SetProperty(ref _EstadosNota, value);
            }
        }

        private DataListBox _TipoNotaSelected;
        public DataListBox TipoNotaSelected
        {
            get
            {
                return _TipoNotaSelected;
            }
            set
            {
                // Maps the picker choice to NIdTipoNota. When the result section applies and no
                // result is chosen, the item with Id 1 is preselected, or null if the list has
                // none. Example: picking type Id 3 gives NIdTipoNota 3, which makes
                // IsResultadoCursada true when not busy. During GetNotaDetallada IsBusy is true,
                // so this default never fires while a grade loads.
                SetProperty(ref _TipoNotaSelected, value);
                if(_TipoNotaSelected == null)
                {
                    NIdTipoNota = null;
                }
                else
                {
                    NIdTipoNota = _TipoNotaSelected.Id;
                    if(IsResultadoCursada && ResultadoCursadaSelected == null)
                    {
                        ResultadoCursadaSelected = ResultadosCursada.Where(r => r.Id == 1).FirstOrDefault();
                    }
                }                    
                // IsResultadoCursada depends on NIdTipoNota and has no notification of its own.
                OnPropertyChanged(nameof(IsResultadoCursada));
            }
        }

        private List<DataListBox> _ResultadosCursada;
        public List<DataListBox> ResultadosCursada
        {
            get
            {
                return _ResultadosCursada;
            }
            set
            {
                SetProperty(ref _ResultadosCursada, value);
            }
        }

        private DataListBox _ResultadoCursadaSelected;
        public DataListBox ResultadoCursadaSelected
        {
            get
            {
                return _ResultadoCursadaSelected;
            }
            set
            {
                // Clearing the picker also clears the grade's result id.
                SetProperty(ref _ResultadoCursadaSelected, value);
                if (_ResultadoCursadaSelected == null)
                {
                    NIdResultadoCursada = null;
                }
                else
                {
                    NIdResultadoCursada = _ResultadoCursadaSelected.Id;
                }
            }
        }

        private DataListBox _EstadoNotaSelected;
        public DataListBox EstadoNotaSelected
        {
            get
            {
                return _EstadoNotaSelected;
            }
            set
            {
                // Clearing the picker also clears the grade's state id.
                SetProperty(ref _EstadoNotaSelected, value);
                if (_EstadoNotaSelected == null)
                {
                    NIdEstadoNota = null;
                }
                else
                {
                    NIdEstadoNota = _EstadoNotaSelected.Id;
                }
            }
        }
        #endregion prop

        #region PropUI Extra
        /// <summary>
        /// True for login type 2 when not busy. GetNotaDetallada raises it once loading ends.
        /// </summary>
        public bool IsDeptoAcademicoandNotBusy
        {
            get
            {
                return SessionMobile.Current.LoginInfo.Tipo == 2 && !IsBusy;
            }
        }

        public bool IsDeptoAcademicoandEditable
        {
            // True for login type 2 on an editable grade. It is raised together with the property
            // above it.
            get
            {
                return SessionMobile.Current.LoginInfo.Tipo == 2 && NEditable;
            }
        }

        public bool IsResultadoCursada
        {
            get
            {
                // The comparison on the int? is false for null, so null and 0 both give false and
                // 4 gives true if not busy.
                return NIdTipoNota > 0 && !IsBusy;
            }
        }

        public bool CanDelete
        {
            get
            {
                // A new grade has id 0 (NuevaNota asks for id 0), so only a stored grade can be
                // deleted.
                return NIdAlumnoNota != 0 && !IsBusy;
            }
        }
        #endregion PropUI Extra

        #region methods        
        private void VM_AulaChange(object sender, PropertyChangedEventArgs e)
        {
            // The name is lowered before comparing, so any casing of the session's
            // active-classroom property reloads the student list.
            if (e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetAlumnos();
                });
            }
        }

        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            // Example: student list 0, grades page 1, detail page 2. Back from the detail page
            // gives 1 and reloads the grades, so saves and deletes show up. Back from the grades
            // page gives 0 and clears the student selection, and the setter does nothing further
            // for null.
            ProfundidadVistas--;
            if (ProfundidadVistas == 0)
            {
                SelectedAlumno = null;
            }
            else if (SelectedAlumno != null)
            {
                Device.BeginInvokeOnMainThread( async () =>
                {
                    await GetNotas(_SelectedAlumno.IdAlumnoAula, _SelectedAlumno.NombreCompleto); //  Volvimos a ver vista de notas, no de detalle
                });
            }
            OnPropertyChanged(nameof(ExistBack));
        }

        /// <summary>
        /// Asks for the logged-in user's students. On success it fills Alumnos and sets SubTitle to
        /// the active classroom's name.
        /// </summary>
        private async Task GetAlumnos()
        {
            IsBusy = true;
            var peticion = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(peticion);
            var respuesta = await AppDataManager.GetMisAlumnos(peticion);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                Alumnos = respuesta.ListaAlumnos;
                SubTitle = MyResourcesX.Resources.CALIFICAR_ALUMNOS_DEL_AULA + ": " + SessionMobile.Current.NombreAulaActiva;
            }
            else
            {
                IsError = true;
                Error = Helpers.ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Uses the same endpoint as GetNotaDetallada, with SolicitudLista true to ask for the
        /// list.
        /// </summary>
        private async Task GetNotas(int IdAlumnoAula, string NombreCompleto)
        {
            IsBusy = true;
            var peticion = new APIRequestGrades()
            {
                IdAlumnoAula = IdAlumnoAula,                
                SolicitudLista = true
            };
            SessionMobile.Current.SetBasicRequest(peticion);
            var respuesta = await AppDataManager.GetNotasParaCalificar(peticion);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                // The grades are ordered newest first by FechaNota.
                Notas = (from n in respuesta.Notas orderby n.FechaNota descending select n).ToList();
                SubTitle2 = MyResourcesX.Resources.CALIFICAR_NOTAS_DEL_ALUMNO + ": " + NombreCompleto;
            }
            else
            {
                IsError = true;
                Error = Helpers.ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Uses the same endpoint with SolicitudLista false to get one grade together with the type
        /// and result lists; id 0 asks for a new grade.
        /// </summary>
        private async Task GetNotaDetallada(int IdAlumnoAula, int IdAlumnoNota)
        {
            IsBusy = true;
            var peticion = new APIRequestGrades()
            {
                IdAlumnoNota = IdAlumnoNota,
                IdAlumnoAula = IdAlumnoAula,
                SolicitudLista = false
            };
            SessionMobile.Current.SetBasicRequest(peticion);
            var respuesta = await AppDataManager.GetNotasParaCalificar(peticion);
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                // The lists come first: a detail page left earlier may still be bound to this view
                // model, and its pickers clear their selection when the lists change, which
                // through the N* setters would clear the new grade's type, result and state.
                TiposNota = respuesta.TiposNota;
                ResultadosCursada = respuesta.ResultadosCursada;
                EstadosNota = Constants.GetEstadosNota();

                // This is assigned before LlenarParaEdicion, whose N* setters write into it. They
                // copy values taken from this same object.
                NotaDetallada = respuesta.NotaDetallada;
                
                LlenarParaEdicion(respuesta.NotaDetallada);

                // The result picker is set only when the grade has a result id.
                if (NotaDetallada.IdResultadoCursada.HasValue)
                {
                    ResultadoCursadaSelected = ResultadosCursada.Where(r => r.Id == NotaDetallada.IdResultadoCursada).FirstOrDefault();
                }

                if (NotaDetallada.IdTipoNota.HasValue)
                {
                    TipoNotaSelected = TiposNota.Where(r => r.Id == NotaDetallada.IdTipoNota).FirstOrDefault();
                }
                else
                {
                    // A grade without a type selects the type item with Id 0, which leaves
                    // IsResultadoCursada false.
                    TipoNotaSelected = TiposNota.Where(r => r.Id == 0).FirstOrDefault();
                }

                if (NotaDetallada.IdEstadoNota.HasValue)
                {
                    EstadoNotaSelected = EstadosNota.Where(e => e.Id == NotaDetallada.IdEstadoNota).FirstOrDefault();
                }
                else
                {
                    EstadoNotaSelected = EstadosNota.Where(e => e.Id == 1).FirstOrDefault(); //  Default Publicada
                }
            }
            else
            {
                IsError = true;
                Error = Helpers.ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;
            // These properties are computed from NEditable and IsBusy and get no notification on
            // their own, so they are raised once loading ends.
            OnPropertyChanged(nameof(IsDeptoAcademicoandNotBusy));
            OnPropertyChanged(nameof(IsDeptoAcademicoandEditable));
        }

        /// <summary>
        /// Copies a loaded grade into the N* properties that the detail page binds to.
        /// </summary>
        private void LlenarParaEdicion(NuevaNotaViewModel nota)
        {
            NIdAlumnoNota = nota.IdAlumnoNota;

            NApellidoNombreAlumno = nota.ApellidoNombreAlumno;
            NNombre = nota.Nombre;

            if(nota.IdAlumnoNota == 0)
                NNota = 6;
            else
                NNota = nota.Nota;

            NNotaAnulada = nota.NotaAnulada;
            // The delete password is cleared on every load, so a typed one does not carry over to
            // another grade.
            NClave = "";

            // A grade without a date defaults to today at midnight. NFecha and NFechaHora get the
            // same value.
            // NFechaHora first: a date picker still bound to NFecha keeps only the date.
            NFechaHora = nota.Fecha ?? DateTime.Now.Date;
            NFecha =  nota.Fecha ?? DateTime.Now.Date;

            // A grade with no comment time gets the current time.
            NFechaHoraComentario = nota.FechaHoraComentario ?? DateTime.Now;

            // Login type 2, a grade with type Id 0, and a new grade keep the server's Editable
            // flag; every other grade is read-only. Example: a user of another login type opening
            // a stored grade with type 3 gets false. A null type does not equal 0.
            if(SessionMobile.Current.LoginInfo.Tipo == 2 || nota.IdTipoNota == 0 || nota.IdAlumnoNota == 0)
                NEditable = nota.Editable;
            else
                NEditable = false;

            NIdTipoNota = nota.IdTipoNota;
            NIdResultadoCursada = nota.IdResultadoCursada;
            NIdEstadoNota = nota.IdEstadoNota;

            // The field is written directly to skip the setter's stamping of NFechaHoraComentario;
            // NotaDetallada already holds this comment.
            _NComentario = nota.Comentario;
            OnPropertyChanged(nameof(NComentario));
        }

        /// <summary>
        /// Returns the server's Saved flag, or false when the call fails. On success it navigates
        /// back.
        /// </summary>
        private async Task< bool > SaveNota(NuevaNotaViewModel nota)
        {
            ValidErrors = "";
            IsBusy = true;
            OnPropertyChanged(nameof(IsVisiblePWD));
            OnPropertyChanged(nameof(CanDelete));
            var peticion = new APIRequestGradesAddorUpd()
            {
                IdAlumnoNota = nota.IdAlumnoNota,
                NotaDetallada = nota,
            };
            SessionMobile.Current.SetBasicRequest(peticion);
            // The language id is copied after SetBasicRequest has run on the request, and the
            // grade is tied to the current student.
            peticion.NotaDetallada.IdIdioma = peticion.IdIdioma;
            peticion.NotaDetallada.IdAlumnoAula = IdAlumnoAula;
            // Only login type 2 sends the state chosen on the page.
            if(SessionMobile.Current.LoginInfo.Tipo == 2)
            {
                peticion.NotaDetallada.IdEstadoNota = NIdEstadoNota;
            }
            var respuesta = await AppDataManager.SaveNota(peticion);
            bool Result = false;
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                Result = respuesta.Saved;
                if (!respuesta.Saved)
                {
                    string Errores = "";
                    // Each error is followed by a newline; for example, items "A" and "B" give
                    // "A\nB\n".
                    foreach (KeyValuePair<string, string> item in respuesta.ErrorItems)
                    {
                        Errores += item.Value + "\n";
                    }
                    ValidErrors = Errores;
                }
                else
                {
                    ValidErrors = "";
                    VolverALista.Execute(null);
                }                
            }
            else
            {
                IsError = true;
                Error = Helpers.ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;
            OnPropertyChanged(nameof(IsVisiblePWD));
            OnPropertyChanged(nameof(CanDelete));
            return Result;
        }

        /// <summary>
        /// Sends the grade id and the password typed in NClave. Returns true only when the server
        /// reports CompleteOK, and then navigates back.
        /// </summary>
        private async Task<bool> DeleteNota(NuevaNotaViewModel nota)
        {
            IsBusy = true;
            ValidErrors = "";
            OnPropertyChanged(nameof(IsVisiblePWD));
            OnPropertyChanged(nameof(CanDelete));
            var peticion = new APIRequestGradesDelete()
            {
                IdAlumnoNota = nota.IdAlumnoNota,                
                Clave = NClave
            };
            SessionMobile.Current.SetBasicRequest(peticion);            
            var respuesta = await AppDataManager.DeleteNota(peticion);
            bool Result = false;
            if (respuesta.ErrorType == ErrorType.SinError)
            {
                if (!respuesta.CompleteOK)
                {
                    ValidErrors = respuesta.Error;
                }
                else
                {
                    ValidErrors = "";
                    Result = true;
                    VolverALista.Execute(null);
                }
            }
            else
            {
                IsError = true;
                Error = Helpers.ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            IsBusy = false;
            OnPropertyChanged(nameof(IsVisiblePWD));
            OnPropertyChanged(nameof(CanDelete));
            return Result;
        }
        #endregion methods


        #region UI Commands 

        /// <summary>
        /// The expression body builds a new Command on every read. It hands off to the base class's
        /// NavigateBack.
        /// </summary>
        public ICommand VolverALista => new Command((obj) => {
            NavigateBack.Execute(null);
        });

        /// <summary>
        /// Opens the detail page for a new grade of the selected student, so SelectedAlumno must be
        /// set. It pushes the page in the same way as CallNota.
        /// </summary>
        public ICommand NuevaNota => new Command(async (obj) => {
            IsBusy = true;

            await GetNotaDetallada(SelectedAlumno.IdAlumnoAula, 0); //  Id 0 crea nueva
            QualifyDetailV vernotas = new QualifyDetailV();
            InfoMicro = "";
            vernotas.BindingContext = this;
            await NavHelper.NavigateToAsync(vernotas);

            OnPropertyChanged(nameof(ExistBack));
            ProfundidadVistas++;
            IsBusy = false;
        });

        /// <summary>
        /// The bool result is dropped; the page sees the outcome through ValidErrors, IsError and
        /// the navigation back.
        /// </summary>
        public ICommand GuardarNota => new Command(async (obj) => {
            await SaveNota(NotaDetallada);
        });

        /// <summary>
        /// As with saving, the result is dropped and the outcome shows through ValidErrors or the
        /// navigation back.
        /// </summary>
        public ICommand EliminarNota => new Command(async (obj) => {
            await DeleteNota(NotaDetallada);
        });

        #endregion UI Commands 
    }
}

/*
 * Runs a three-level drill-down of presential-hour certificates for the active classroom: the
 * students list, one student's certificates, and a detail page for editing. Picking a student or a
 * certificate loads data through AppDataManager.GetHorasPresenciales, binds a new page to this
 * same instance and navigates there, then raises ProfundidadVistas. Back navigation lowers that
 * depth and reloads the list for the level reached. The N-prefixed edit properties write each
 * value through to HoraPresencialCompleta, which is the object that save and delete send. A change
 * of the session's active classroom name also reloads the students.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Linq;
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using System.ComponentModel;
using System;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class PresentialHoursVM : ViewModelMenuBase
    {
        /// <summary>
        /// Pages pushed above the students list: 0 on the students list, 1 on a student's
        /// certificates, 2 on a certificate's detail. BackNavigatedReceive reads it to choose what
        /// to clear and reload.
        /// </summary>
        int _ProfundidadVistas = 0;
        string _ValidErrors = "";
        string _SubTitle = "";
        string _SubTitle2 = "";

        #region Propiedades de Edición
        string _NObservaciones = "";
        string _NApellidoNombreAlumno = "";
        private string _NClave = "";
        private int _NIdTipoCertificadoPresencial;
        private DateTime _NFecha;
        private bool _NEditable;

        int _NIdHoraPresencial = 0;
        double _NCantidadHoras = 0;
        int? _NIdInstitucion = null;

        List<HorasPresencialesCompletadasResult> _HorasPresenciales;
        HorasPresencialesCompletadasResult _SelectedHoraPresencial;

        /// <summary>
        /// Student-in-classroom id of the student last opened. SaveHP stamps it onto the
        /// certificate, and opening a certificate passes it to GetHPDetallada, so both read this
        /// field rather than SelectedAlumno.
        /// </summary>
        int IdAlumnoAula = 0;

        List<AlumnosHPResult> _Alumnos;
        AlumnosHPResult _SelectedAlumno;

        List<DataListBox> _Instituciones;
        List<DataListBox> _TipoCertificadosPresenciales;

        NuevaHoraPresencialViewModel _HoraPresencialCompleta;

        DataListBox _InstitucionSelected;

        DataListBox _TipoCertificadoPresencialSelected;
        #endregion

        public int ProfundidadVistas
        {
            get => _ProfundidadVistas;
            set => SetProperty(ref _ProfundidadVistas, value);
        }

        public string ValidErrors
        {
            get => _ValidErrors;
            set => SetProperty(ref _ValidErrors, value);
        }

        public string SubTitle
        {
            get => _SubTitle;
            set => SetProperty(ref _SubTitle, value);
        }

        /// <summary>
        /// Each N setter below copies its value into the same member of HoraPresencialCompleta, so
        /// that object must be assigned before any of them is set. GetHPDetallada assigns it before
        /// calling LlenarParaEdicion for this reason.
        /// </summary>
        public string NObservaciones
        {
            get => _NObservaciones;
            set
            {
                SetProperty(ref _NObservaciones, value);
                HoraPresencialCompleta.Observaciones = _NObservaciones;
            }
        }

        public string NApellidoNombreAlumno
        {
            get => _NApellidoNombreAlumno;
            set
            {
                SetProperty(ref _NApellidoNombreAlumno, value);
                HoraPresencialCompleta.ApellidoNombreAlumno = _NApellidoNombreAlumno;
            }
        }

        public string NClave
        {
            get => _NClave;
            set
            {
                SetProperty(ref _NClave, value);
                HoraPresencialCompleta.Clave = _NClave;
            }
        }

        public int NIdTipoCertificadoPresencial
        {
            get => _NIdTipoCertificadoPresencial;
            set
            {
                SetProperty(ref _NIdTipoCertificadoPresencial, value);
                HoraPresencialCompleta.IdTipoCertificadoPresencial = _NIdTipoCertificadoPresencial;
            }
        }

        public DateTime NFecha
        {
            get => _NFecha;
            set
            {
                SetProperty(ref _NFecha, value);
                HoraPresencialCompleta.Fecha = _NFecha;
            }
        }

        public bool NEditable
        {
            get => _NEditable;
            set
            {
                SetProperty(ref _NEditable, value);
                HoraPresencialCompleta.Editable = _NEditable;
            }
        }

        /// <summary>
        /// Computed from IsBusy and NEditable, so it raises no change notice of its own; SaveHP and
        /// DeleteHP raise it by hand whenever they change IsBusy.
        /// </summary>
        public bool IsVisiblePWD => (!IsBusy && NEditable);

        public int NIdHoraPresencial
        {
            get => _NIdHoraPresencial;
            set
            {
                SetProperty(ref _NIdHoraPresencial, value);
                HoraPresencialCompleta.IdHoraPresencial = _NIdHoraPresencial;
            }
        }

        public double NCantidadHoras
        {
            get => _NCantidadHoras;
            set
            {
                SetProperty(ref _NCantidadHoras, value);
                HoraPresencialCompleta.CantidadHoras = _NCantidadHoras;
            }
        }

        public int? NIdInstitucion
        {
            get => _NIdInstitucion;
            set
            {
                SetProperty(ref _NIdInstitucion, value);
                HoraPresencialCompleta.IdInstitucion = _NIdInstitucion;
            }
        }

        public List<HorasPresencialesCompletadasResult> HorasPresenciales
        {
            get => _HorasPresenciales;
            set
            {
                SetProperty(ref _HorasPresenciales, value);
                // Keeps InfoMicro in step with the list: for example, 5 rows format
                // K_INFO_MICRO_DEFAULT with 5, and a null list clears the text.
                if (_HorasPresenciales != null)
                {
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _HorasPresenciales.Count());
                }
                else
                {
                    InfoMicro = "";
                }
            }
        }

        public HorasPresencialesCompletadasResult SelectedHoraPresencial
        {
            get => _SelectedHoraPresencial;
            set
            {
                // Only a certificate newly chosen opens: a list page left earlier and still bound
                // hands the same one back.
                if (SetProperty(ref _SelectedHoraPresencial, value) && _SelectedHoraPresencial != null)
                {
                    // The detail is loaded before the page is built, so the page binds to filled
                    // values. The depth rises only after navigation completes.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        await GetHPDetallada(IdAlumnoAula, _SelectedHoraPresencial.IdHoraPresencial);

                        var vernotas = new PresentialHourDetailV();
                        InfoMicro = "";
                        vernotas.BindingContext = this;
                        await NavHelper.NavigateToAsync(vernotas);
                        OnPropertyChanged("ExistBack");
                        ProfundidadVistas++;
                        IsBusy = false;
                    });
                }
            }
        }

        public string SubTitle2
        {
            get => _SubTitle2;
            set => SetProperty(ref _SubTitle2, value);
        }

        public List<AlumnosHPResult> Alumnos
        {
            get => _Alumnos;
            set
            {
                SetProperty(ref _Alumnos, value);
                if (_Alumnos != null)
                {
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Alumnos.Count());
                }
                else
                {
                    InfoMicro = "";
                }
            }
        }

        public AlumnosHPResult SelectedAlumno
        {
            get => _SelectedAlumno;
            set
            {
                // The return of SetProperty is not checked here, so any non-null assignment
                // navigates, even choosing the same student again.
                SetProperty(ref _SelectedAlumno, value);
                if (_SelectedAlumno != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsBusy = true;
                        var vernotas = new PresentialHoursListV();
                        // Set before GetHPList and navigation because later steps read this field.
                        IdAlumnoAula = _SelectedAlumno.IdAlumnoAula;
                        InfoMicro = "";
                        vernotas.BindingContext = this;
                        await GetHPList(IdAlumnoAula, _SelectedAlumno.NombreCompleto);
                        await NavHelper.NavigateToAsync(vernotas);
                        OnPropertyChanged("ExistBack");
                        IsBusy = false;
                        ProfundidadVistas++;
                    });
                }
            }
        }

        public List<DataListBox> Instituciones
        {
            get => _Instituciones;
            set => SetProperty(ref _Instituciones, value);
        }

        public List<DataListBox> TipoCertificadosPresenciales
        {
            get => _TipoCertificadosPresenciales;
            set => SetProperty(ref _TipoCertificadosPresenciales, value);
        }

        public NuevaHoraPresencialViewModel HoraPresencialCompleta
        {
            get => _HoraPresencialCompleta;
            set => SetProperty(ref _HoraPresencialCompleta, value);
        }

        public DataListBox InstitucionSelected
        {
            get => _InstitucionSelected;
            set
            {
                SetProperty(ref _InstitucionSelected, value);
                // A null selection leaves NIdInstitucion unchanged, so GetHPDetallada can clear
                // the picker without losing the id that LlenarParaEdicion loaded.
                if (_InstitucionSelected != null)
                    NIdInstitucion = _InstitucionSelected.Id;
            }
        }

        public DataListBox TipoCertificadoPresencialSelected
        {
            get => _TipoCertificadoPresencialSelected;
            set
            {
                SetProperty(ref _TipoCertificadoPresencialSelected, value);
                if (_TipoCertificadoPresencialSelected != null)
                    NIdTipoCertificadoPresencial = _TipoCertificadoPresencialSelected.Id;
            }
        }

        /// <summary>
        /// Delete is off while a request is running or when the certificate id is 0. The property
        /// is computed, so SaveHP and DeleteHP raise its change notice themselves.
        /// </summary>
        public bool CanDelete => (NIdHoraPresencial != 0 && !IsBusy);

        public PresentialHoursVM()
        {
            // Shown until GetAlumnos succeeds and replaces it with the hours title.
            SubTitle = MyResourcesX.Resources.CALIFICAR_ALUMNOS_DEL_AULA + ": " + SessionMobile.Current.NombreAulaActiva;

            Title = MyResourcesX.Resources.HORAS_PRESENCIALES;

            // These handlers serve all three pages, since every page binds to this same instance.
            SessionMobile.Current.PropertyChanged += VM_AulaChange;
            BackNavigated += BackNavigatedReceive;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAlumnos();
            });
        }

        private void VM_AulaChange(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the active classroom's name triggers a reload. The comparison
            // ignores case.
            if (e.PropertyName.ToLower() != "nombreaulaactiva") return;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAlumnos();
            });
        }

        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            // Example: detail (2) goes back to 1, which clears the certificate and reloads the
            // list; list (1) goes back to 0, which clears the student and reloads the students.
            ProfundidadVistas--;

            if (ProfundidadVistas == 0)
            {
                // Setting null here does not navigate, because the setter only opens a page for a
                // non-null student.
                SelectedAlumno = null;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await GetAlumnos();
                    OnPropertyChanged("ExistBack");
                });
            }
            else
            {
                // Clearing this lets the same row be picked again, since its setter only opens a
                // page when the value changes.
                SelectedHoraPresencial = null;
                if (SelectedAlumno != null)
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await GetHPList(_SelectedAlumno.IdAlumnoAula, _SelectedAlumno.NombreCompleto);
                    });
            }
            OnPropertyChanged("ExistBack");
        }

        async Task GetAlumnos()
        {
            IsBusy = true;
            APIRequestHorasPresenciales request = new APIRequestHorasPresenciales();
            SessionMobile.Current.SetBasicRequest(request);
            // IdHoraPresencial -1 with IdAlumnoAula 0 asks for the classroom's students; only
            // respuesta.Alumnos is read from the reply.
            request.IdHoraPresencial = -1;
            request.IdAlumnoAula = 0;
            HorasPresencialesAPIResponse respuesta = await AppDataManager.GetHorasPresenciales(request);

            // On any ErrorType other than SinError, the error goes out through IsError and Error,
            // and the current lists stay as they were.
            if (respuesta.ErrorType != ErrorType.SinError)
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            else
            {
                Alumnos = respuesta.Alumnos;
                SubTitle = MyResourcesX.Resources.HORAS_PRESENCIALES + ": " + SessionMobile.Current.NombreAulaActiva;
            }
            IsBusy = false;
        }

        async Task GetHPList(int IdAlumnoAula, string NombreCompleto)
        {
            IsBusy = true;
            // Here IdHoraPresencial -1 comes with a student id, and the reply's HorasPresenciales
            // list is read.
            var request = new APIRequestHorasPresenciales { IdAlumnoAula = IdAlumnoAula, IdHoraPresencial = -1 };
            SessionMobile.Current.SetBasicRequest(request);
            HorasPresencialesAPIResponse respuesta = await AppDataManager.GetHorasPresenciales(request);

            if (respuesta.ErrorType != ErrorType.SinError)
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            else
            {
                // Newest certificates first.
                HorasPresenciales = respuesta.HorasPresenciales.OrderByDescending(n => n.Fecha).ToList();
                SubTitle2 = MyResourcesX.Resources.HORAS_PRESENCIALES + ": " + NombreCompleto;
            }
            IsBusy = false;
        }

        async Task GetHPDetallada(int IdAlumnoAula, int IdHoraPresencial)
        {
            IsBusy = true;
            // NuevoCertificado calls this with 0 as the certificate id to fill the form for a new
            // certificate.
            var request = new APIRequestHorasPresenciales { IdHoraPresencial = IdHoraPresencial, IdAlumnoAula = IdAlumnoAula };
            SessionMobile.Current.SetBasicRequest(request);
            HorasPresencialesAPIResponse respuesta = await AppDataManager.GetHorasPresenciales(request);

            if (respuesta.ErrorType != ErrorType.SinError)
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            else
            {
                // Assigned before LlenarParaEdicion, whose N setters write back into this same
                // object.
                HoraPresencialCompleta = respuesta.HoraPresencialCompleta;
                LlenarParaEdicion(respuesta.HoraPresencialCompleta);

                Instituciones = respuesta.Instituciones;
                TipoCertificadosPresenciales = respuesta.TipoCertificadosPresenciales;

                // A null institution or a type id of 0 means nothing is chosen, so the pickers
                // start empty.
                InstitucionSelected = null;
                TipoCertificadoPresencialSelected = null;
                if (HoraPresencialCompleta.IdInstitucion != null)
                {
                    // FirstOrDefault leaves the picker empty when the stored id is not among the
                    // loaded options.
                    InstitucionSelected = Instituciones.Where(r => r.Id == HoraPresencialCompleta.IdInstitucion).FirstOrDefault();
                }

                if (HoraPresencialCompleta.IdTipoCertificadoPresencial != 0)
                {
                    TipoCertificadoPresencialSelected = TipoCertificadosPresenciales.Where(r => r.Id == HoraPresencialCompleta.IdTipoCertificadoPresencial).FirstOrDefault();
                }
            }
            IsBusy = false;
        }

        void LlenarParaEdicion(NuevaHoraPresencialViewModel hp)
        {
            NIdHoraPresencial = hp.IdHoraPresencial;
            NApellidoNombreAlumno = hp.ApellidoNombreAlumno;
            NObservaciones = hp.Observaciones;
            NCantidadHoras = hp.CantidadHoras;
            NIdInstitucion = hp.IdInstitucion;
            NIdTipoCertificadoPresencial = hp.IdTipoCertificadoPresencial;
            // The key is emptied on each load, so a delete needs it entered again on the page.
            NClave = "";
            // A missing date shows as today's date at midnight.
            NFecha = hp.Fecha.GetValueOrDefault(System.DateTime.Now.Date);
            NEditable = hp.Editable;
        }

        async Task<bool> SaveHP(NuevaHoraPresencialViewModel hp)
        {
            // Earlier messages are cleared before the request so that stale ones don't stay on
            // screen.
            ValidErrors = "";

            IsBusy = true;
            OnPropertyChanged("IsVisiblePWD");
            OnPropertyChanged("CanDelete");
            var request = new APIRequestHorasPresencialesAddorUpd { HoraPresencial = hp };
            SessionMobile.Current.SetBasicRequest(request);

            // Runs after SetBasicRequest and copies the request's language id into the certificate
            // being saved.
            request.HoraPresencial.IdIdioma = request.IdIdioma;
            request.HoraPresencial.IdAlumnoAula = IdAlumnoAula;

            var result = false;

            HorasPresencialesAddorUpdAPIResponse respuesta = await AppDataManager.SaveHoraPresencial(request);

            if (respuesta.ErrorType != ErrorType.SinError)
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            else
            {
                // Saved false with no error type marks a rejected save. Each ErrorItems value gets
                // its own line; for example, items A and B give "A\nB\n".
                result = respuesta.Saved;
                if (!respuesta.Saved)
                {
                    var bb = "";
                    foreach (var keyValuePair in respuesta.ErrorItems)
                    {
                        bb += keyValuePair.Value + "\n";
                    }
                    ValidErrors = bb;
                }
                else
                {
                    ValidErrors = "";
                    // After a successful save, the page returns to the previous page through
                    // VolverALista.
                    VolverALista.Execute(null);
                }
            }
            IsBusy = false;
            OnPropertyChanged("IsVisiblePWD");
            OnPropertyChanged("CanDelete");
            return result;
        }

        async Task<bool> DeleteHP(NuevaHoraPresencialViewModel hp)
        {
            IsBusy = true;
            ValidErrors = "";
            OnPropertyChanged("IsVisiblePWD");
            OnPropertyChanged("CanDelete");
            // The key entered on the page goes with the delete request.
            var request = new APIRequestHoraPresencialDelete { IdHoraPresencial = hp.IdHoraPresencial, Clave = NClave };
            SessionMobile.Current.SetBasicRequest(request);
            
            ProcessCompleteAPIResponse respuesta = await AppDataManager.DeleteHoraPresencial(request);

            var result = false;
            if (respuesta.ErrorType != ErrorType.SinError)
            {
                IsError = true;
                Error = ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
            }
            else
            {
                // When CompleteOK is false, the server's message appears in ValidErrors and the
                // detail page stays open.
                if (!respuesta.CompleteOK)
                {
                    ValidErrors = respuesta.Error;
                }
                else
                {
                    ValidErrors = "";
                    VolverALista.Execute(null);
                }
            }
            IsBusy = false;
            OnPropertyChanged("IsVisiblePWD");
            OnPropertyChanged("CanDelete");

            return result;
        }

        /// <summary>
        /// A new Command is built on every read; it only forwards to the base NavigateBack command.
        /// </summary>
        public ICommand VolverALista => new Command(() =>
        {
            NavigateBack.Execute(null);
        });

        public ICommand NuevoCertificado => new Command(async () =>
        {
            IsBusy = true;
            // Reads SelectedAlumno, which must be non-null; it is set while the student's
            // certificate list is open.
            await GetHPDetallada(SelectedAlumno.IdAlumnoAula, 0);
            var nuevocert = new PresentialHourDetailV();
            InfoMicro = "";
            nuevocert.BindingContext = this;
            await NavHelper.NavigateToAsync(nuevocert);
            OnPropertyChanged("ExistBack");
            // The depth rises as it does when opening an existing certificate, so back navigation
            // reloads the list the same way.
            ProfundidadVistas++;
            IsBusy = false;
        });

        public ICommand GuardarCertificado => new Command(async () =>
        {
            // Sends HoraPresencialCompleta, which the N setters keep current, so edits made on the
            // page are included.
            await SaveHP(HoraPresencialCompleta);
        });

        public ICommand EliminarCertificado => new Command(async () =>
        {
            await DeleteHP(HoraPresencialCompleta);
        });
    }
}

using System.Text;
using System.Collections.Generic;

using SysaDex.Portable.Model;
using SysaDex.Portable.DTO;
using SysaDex.Portable.Helpers;
using System.Windows.Input;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// Esta clase representa las calificaciones del curso
    /// </summary>
    public class GradesVM : ViewModelBase
    {
        /// <summary>
        /// constructor de la clase
        /// </summary>
        public GradesVM()
        {
            // Loads at once. With no selected course nothing is loaded and the filter stays null.
            LoadNotas();
        }

        #region Variables

        /// <summary>
        /// Seteo de valos de opciones para filtro de calificaciones
        /// </summary>
        public List<FiltroCalificaciones> _FiltroCalificaciones = new List<FiltroCalificaciones>()
        {
            new FiltroCalificaciones(null,MyResourcesX.Resources.WPTODOS_341,null,false)
            ,new FiltroCalificaciones("1",MyResourcesX.Resources.PRIMER_PARCIAL_074,1,false)
            ,new FiltroCalificaciones("1",MyResourcesX.Resources.PRIMERA_RECUPERACION_075,1,true)
            ,new FiltroCalificaciones("2",MyResourcesX.Resources.SEGUNDO_PARCIAL_076,2,false)
            ,new FiltroCalificaciones("2",MyResourcesX.Resources.SEGUNDA_RECUPERACION_077,2,true)
            ,new FiltroCalificaciones("3",MyResourcesX.Resources.TERCER_PARCIAL_078,3,false)
            ,new FiltroCalificaciones("3",MyResourcesX.Resources.TERCERA_RECUPERACION_079,3,true)
        };

        /// <summary>
        /// Tipo de Filtro Selecion Actual
        /// </summary>
        private FiltroCalificaciones _SelectedFiltroCalificaciones;
        
        /// <summary>
        /// Lista de Notas Filtradas
        /// </summary>
        private List<Notas> _Notass = new List<Notas>();
        /// <summary>
        /// Comentarios Difrentes integrados
        /// </summary>
        private string _NotaResumida = "";
        /// <summary>
        /// Nota Promedio de Trimestre
        /// </summary>
        private double? _NotaPromedio = null;

        /// <summary>
        /// Identificador de Nota Seleccionada
        /// </summary>
        private Notas _SelectedNota;
        /// <summary>
        /// Muestra Popup Error
        /// </summary>
        private bool _IsError = false;
        /// <summary>
        /// Mensaje de Error a Mostrar en Popup
        /// </summary>
        private string _ErrorMessage = null;
        /// <summary>
        /// Comando para limpiar el Error
        /// </summary>
        private ICommand _ErrorClear;
        /// <summary>
        /// Comando que se utiliza para dar un click en cada item.
        /// </summary>
        private ICommand _ClickItem;
        #endregion

        #region Propiedades

        #region Filtro Calificaciones

        /// <summary>
        /// Tipo de Filtro de Calificaciones
        /// </summary>
        public FiltroCalificaciones SelectedFiltroCalificaciones
        {
            get
            {
                return _SelectedFiltroCalificaciones;
            }
            set
            {
                _SelectedFiltroCalificaciones = value;
                // Recovery entries cannot stay selected: picking one falls back to entry 0, the
                // "all" entry with no term. The value must not be null, since IsRecuperacion is
                // read from it.
                if (_SelectedFiltroCalificaciones.IsRecuperacion == true)
                {
                    _SelectedFiltroCalificaciones = FiltroCalificaciones[0];
                }
                LoadNotasParse();
                // Raised after the fallback, so a bound picker moves back to entry 0 when a
                // recovery entry was picked.
                OnPropertyChanged(nameof(SelectedFiltroCalificaciones));
            }
        }

        /// <summary>
        /// Nota Promedio de Trimestre
        /// </summary>
        private double? _NotaPromedioComp;

        /// <summary>
        /// Nota Promedio de Trimestre
        /// </summary>
        public double? NotaPromedioComp
        {
            get
            { 
                return _NotaPromedioComp; 
            }
            set
            {
                _NotaPromedioComp = value;
                OnPropertyChanged(nameof(NotaPromedioComp));
            }
        }

        private double? _NotaPromedioComp1;

        /// <summary>
        /// Nota Promedio de P1
        /// </summary>
        public double? NotaPromedioComp1
        {
            get
            {
                return _NotaPromedioComp1;
            }
            set
            {
                _NotaPromedioComp1 = value;
                OnPropertyChanged(nameof(NotaPromedioComp1));
            }
        }

        private double? _NotaPromedioComp2;
        /// <summary>
        /// Nota Promedio de P2
        /// </summary>
        public double? NotaPromedioComp2
        {
            get
            {
                return _NotaPromedioComp2;
            }
            set
            {
                _NotaPromedioComp2 = value;
                OnPropertyChanged(nameof(NotaPromedioComp2));
            }
        }

        private double? _NotaPromedioComp3;
        /// <summary>
        /// Nota Promedio P3
        /// </summary>
        public double? NotaPromedioComp3
        {
            get
            {
                return _NotaPromedioComp3;
            }
            set
            {
                _NotaPromedioComp3 = value;
                OnPropertyChanged(nameof(NotaPromedioComp3));
            }
        }

        /// <summary>
        /// Lista de Calificaciones
        /// </summary>
        public List<FiltroCalificaciones> FiltroCalificaciones
        {
            get
            {
                return _FiltroCalificaciones;
            }
        }
        #endregion


        /// <summary>
        /// Nota Seleccionada
        /// </summary>
        public Notas SelectedNota
        {
            get { return _SelectedNota; }
            set
            {
                if (value != null)
                {
                    if (value.TieneComentario)
                    {
                        // Appends to DMsg; it starts empty only if ErrorClear has run since the
                        // last popup.
                        DMsg += string.Format("NOTA: {0:c}\n\n", value.Nota);
                        DMsg += string.IsNullOrEmpty(value.Comentario) ? "Sin Comentario" : value.Comentario;

                        IsError = true;
                        (ClickItem as BaseCommand)?.ChangeCanExecute();
                    }
                    // The selection is cleared at once so tapping the same row again reaches this
                    // setter again. Null values are ignored.
                    _SelectedNota = null;
                    OnPropertyChanged(nameof(SelectedNota));
                }
            }
        }

        /// <summary>
        /// integrador de los comentarios
        /// </summary>
        public string NotaResumida
        {
            get
            {
                return _NotaResumida;
            }
            set
            {
                _NotaResumida = value;
                OnPropertyChanged(nameof(NotaResumida));
            }
        }

        /// <summary>
        /// Nota Promedio de Calificaciones
        /// </summary>
        public double? NotaPromedio
        {
            get
            {
                return _NotaPromedio;
            }
            set
            {
                _NotaPromedio = value;
                OnPropertyChanged(nameof(NotaPromedio));
                // Also copies the value into NotaPromedioComp, so any later write to
                // NotaPromedioComp wins.
                NotaPromedioComp = value;
            }
        }

        /// <summary>
        /// Problema de Error
        /// </summary>
        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                _IsError = value;
                OnPropertyChanged(nameof(IsError));
            }
        }

        /// <summary>
        /// Texto de Error a Mostrar
        /// </summary>
        public string DMsg
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged(nameof(DMsg));
            }
        }

        /// <summary>
        /// Comando que sive para limpiar un error
        /// </summary>
        public ICommand ErrorClear
        {
            get
            {
                if (_ErrorClear == null)
                {
                    // Built once, on first read. Closing the popup also empties the text so the
                    // next message starts clean.
                    _ErrorClear = new DelegateCommand(
                        t =>
                        {
                            IsError = false;
                            DMsg = "";
                        },
                        t =>
                        {
                            return true;
                        });
                }
                return _ErrorClear;
            }
            set { _ErrorClear = value; }
        }

        /// <summary>
        /// Comando que muestra el comentario de la nota pulsada
        /// </summary>
        public ICommand ClickItem
        {
            get
            {
                if (this._ClickItem == null)
                {
                    this._ClickItem = new DelegateCommand(
                        t =>
                        {
                            // The parameter must be a Notas or null; any other type throws on this
                            // cast.
                            Notas value = (Notas)t;
                            // Unlike the SelectedNota setter, the text is reset before the message
                            // is built.
                            DMsg = "";
                            if (value != null)
                            {
                                if (value.TieneComentario)
                                {
                                    DMsg += string.Format("NOTA: {0:c}\n\n", value.Nota);
                                    DMsg += string.IsNullOrEmpty(value.Comentario) ? "Sin Comentario" : value.Comentario;
                                    IsError = true;
                                    (ClickItem as BaseCommand)?.ChangeCanExecute();
                                }
                            }
                        },
                        t =>
                        {
                            // Only notes that have a comment can run the command.
                            var nota = (Notas)t;
                            if (nota != null)
                                return nota.TieneComentario;
                            return false;
                        });
                }
                return _ClickItem;
            }
            set
            {
                _ClickItem = value;
            }
        }

        #endregion


        /// <summary>
        /// Carga las notas inicales
        /// </summary>
        public void LoadNotasParse()
        {
            // Rebuilds the list, the summary text and every average from App.SeleccionCurso, which
            // must be non-null here.
            _Notass = new List<Notas>();
            _NotaResumida = "";
            StringBuilder sb = new StringBuilder();
            double? PromedioNotasComp = 0;
            double? PromedioNotas = 0;
            double? PromedioNotasP1 = 0;
            double? PromedioNotasP2 = 0;
            double? PromedioNotasP3= 0;
            
            int CountNotasComp = 0; 
            int CountNotas = 0;

            int CountNotasP1 = 0;
            int CountNotasP2 = 0;
            int CountNotasP3 = 0; 

            int n;

            foreach (NotasDTO item in App.SeleccionCurso.Nota)
            {
                // With no filter, or a filter without a term, every item is kept. Otherwise the
                // item must match both the term and the recovery flag.
                if (_SelectedFiltroCalificaciones != null)
                {
                    if (_SelectedFiltroCalificaciones.Parcial != null)
                    {
                        if (item.Parcial != _SelectedFiltroCalificaciones.Parcial)
                        {
                            continue;
                        }

                        if (_SelectedFiltroCalificaciones.IsRecuperacion != item.EsEvalRecuperada)
                        {
                            continue;
                        }
                    }
                }

                // Term sums count only non-recovery items, voided ones included. Example: term 1
                // items of 8 and 6 plus a recovery of 9 give a term average of 7.
                if (item.Parcial == 1 && item.EsEvalRecuperada == false)
                {
                    CountNotasP1++;
                    PromedioNotasP1 += item.NotaA;
                }
                if (item.Parcial == 2 && item.EsEvalRecuperada == false)
                {
                    CountNotasP2++;
                    PromedioNotasP2 += item.NotaA;
                }
                if (item.Parcial == 3 && item.EsEvalRecuperada == false)
                {
                    CountNotasP3++;
                    PromedioNotasP3 += item.NotaA;
                }

                // The overall average covers every non-voided item, including recovery and
                // additional ones. If a summed NotaA is null, the lifted + leaves the sum null,
                // and the average below becomes null.
                if (item.Anulada == false)
                {
                    CountNotasComp++;
                    PromedioNotasComp += item.NotaA;

                    // The plain average also skips recovery items and any NotaA whose text does
                    // not parse as an int. Example: 8, 7.5 and 6 give 7 here, while the overall
                    // average gives about 7.17.
                    if (item.EsEvalRecuperada == false && int.TryParse(item.NotaA.ToString(), out n))
                    {
                        CountNotas++;
                        PromedioNotas += item.NotaA;
                    }
                }

                // Summary text: each non-voided item adds an optional recovery prefix by term, an
                // optional "ADICIONAL: ", its note text and a " * " separator. Example: "8 * PR: 9
                // * ".
                if (item.Anulada == false)
                {
                    if (item.EsEvalRecuperada == true)
                    {
                        if (item.Parcial == 1)
                        {
                            sb.Append("PR: ");
                        }
                        else if (item.Parcial == 2)
                        {
                            sb.Append("SR: ");
                        }
                        else if (item.Parcial == 3)
                        {
                            sb.Append("TR: ");
                        }
                        else
                        {
                            sb.Append("??R: ");
                        }
                    }

                    if (item.EsAdicional == true)
                    {
                        sb.Append("ADICIONAL: ");
                    }

                    if (item.Nota != null)
                    {
                        // Text with a dot is re-rendered through double. If parsing throws, the
                        // raw text is kept.
                        if (item.Nota.Contains("."))
                        {
                            try
                            {
                                sb.Append((double.Parse(item.Nota)).ToString());
                            }
                            catch
                            {
                                sb.Append(item.Nota);
                            }

                        }
                        else
                        {
                            sb.Append(item.Nota);
                        }
                    }
                    sb.Append(" * ");
                }

                // Every item that passed the filter is listed, voided ones too. Voided items get
                // no note text, so the grade label and its color binding receive null.
                _Notass.Add(new Notas()
                {
                    Anulada = item.Anulada
                     ,AnuladaB = item.Anulada == true ? true : false
                     ,Comentario = item.Comentario
                     ,EsAdicional = item.EsAdicional
                     ,EsEvalRecuperada = item.EsEvalRecuperada
                     ,FechaAbreviada = string.Format("{0:dd-MMM-yy}",item.Fecha) ?? ""
                     ,Iniciales = item.Iniciales
                     ,Nombre = item.Nombre
                     ,Nota = item.Anulada == true ? null : item.Nota
                     ,NotaResumida = item.Anulada == true ? null :(" * " + item.Nota)
                     ,Parcial = item.Parcial
                     ,TieneComentario = item.TieneComentario
                     ,Curso = item.Curso
                });
            }

            // A term average goes into the summary only when its weight is 0 and the term takes
            // part. Term 1 also needs PeriodoActualId of at most 1, and term 2 at most 3.
            if (((NotasA)App.SeleccionCurso).PesoRef1 == 0 && ((((NotasA)App.SeleccionCurso).Trimestre1Participa == true && ((NotasA)App.SeleccionCurso).PeriodoActualId <= 1)))
            {
                if (PromedioNotasP1 > 0 && PromedioNotasP1 > 0)
                {
                    // A positive sum means at least one item, so the count is never 0 here.
                    // Example: a sum of 15 over 2 items appends "P1: 7.5".
                    sb.Append("P1: " + (PromedioNotasP1 / CountNotasP1));
                    sb.Append(" * ");
                }
            }
            else if (((NotasA)App.SeleccionCurso).PesoRef1 == 0 && ((((NotasA)App.SeleccionCurso).Trimestre1Participa == true && ((NotasA)App.SeleccionCurso).PeriodoActualId <= 1)))
            {
                if (((NotasA)App.SeleccionCurso).CalificacionFinP1 > 0)
                {
                    sb.Append("P1: " + ((NotasA)App.SeleccionCurso).CalificacionFinP1);
                    sb.Append(" * ");
                }
            }

            if (((NotasA)App.SeleccionCurso).Trimestre2Participa == true && ((NotasA)App.SeleccionCurso).PesoRef2 == 0 && (((NotasA)App.SeleccionCurso).PeriodoActualId <= 3))
            {
                if (PromedioNotasP2 > 0)
                {
                    sb.Append("P2: " + (PromedioNotasP2 / CountNotasP2));
                    sb.Append(" * ");
                }
            }
            else if (((NotasA)App.SeleccionCurso).Trimestre2Participa == true && ((NotasA)App.SeleccionCurso).PesoRef2 == 0 && (((NotasA)App.SeleccionCurso).PeriodoActualId <= 3))
            {
                if (((NotasA)App.SeleccionCurso).CalificacionFinP2 > 0)
                {
                    sb.Append("P2: " + ((NotasA)App.SeleccionCurso).CalificacionFinP2);
                    sb.Append(" * ");
                }
            }

            if (((NotasA)App.SeleccionCurso).Trimestre3Participa == true && ((NotasA)App.SeleccionCurso).PesoRef3 == 0)
            {
                if (PromedioNotasP3 > 0)
                {
                    sb.Append("P3: " + (PromedioNotasP3 / CountNotasP3));
                    sb.Append(" * ");
                }
            }
            else if (((NotasA)App.SeleccionCurso).Trimestre3Participa == true && ((NotasA)App.SeleccionCurso).PesoRef3 == 0 && ((NotasA)App.SeleccionCurso).PeriodoActualId >=  6)
            {
                if (((NotasA)App.SeleccionCurso).CalificacionFinP3 > 0)
                {
                    sb.Append("P3: " + ((NotasA)App.SeleccionCurso).CalificacionFinP3);
                    sb.Append(" * ");
                }
            }

            // Drops the trailing " * " separator, so "8 * P1: 7.5 * " becomes "8 * P1: 7.5". An
            // empty builder leaves NotaResumida untouched here.
            bool Signo = false;
            if (sb.ToString().Length > 0)
            {
                string rp = sb.ToString().Substring(sb.ToString().Length - 3);
                if (rp == " * ")
                {
                    Signo = true;
                }
                if (Signo)
                {
                    NotaResumida = sb.ToString().Substring(0, sb.ToString().Length - 3);
                }
                else
                {
                    NotaResumida = sb.ToString();
                }
            }

            // Each average is set only when its sum is positive. Zero or null sums give null, so
            // there is no division by a zero count.
            if (PromedioNotas > 0)
            {
                // This setter also writes NotaPromedioComp, so the assignment to NotaPromedioComp
                // below must stay after it.
                NotaPromedio = PromedioNotas / CountNotas;
            }
            else
            {
                NotaPromedio = null;
            }

            if (PromedioNotasComp > 0)
            {
                NotaPromedioComp = PromedioNotasComp / CountNotasComp;
            }
            else
            {
                NotaPromedioComp = null;
            }

            if (PromedioNotasP1 > 0)
            {
                NotaPromedioComp1 = PromedioNotasP1 / CountNotasP1;
            }
            else
            {
                NotaPromedioComp1 = null;
            }

            if (PromedioNotasP2 > 0)
            {
                NotaPromedioComp2 = PromedioNotasP2 / CountNotasP2;
            }
            else
            {
                NotaPromedioComp2 = null;
            }

            if (PromedioNotasP3 > 0)
            {
                NotaPromedioComp3 = PromedioNotasP3 / CountNotasP3;
            }
            else
            {
                NotaPromedioComp3 = null;
            }

            

            // A course-level final comment, when present, replaces the built summary text.
            if (((NotasA)App.SeleccionCurso).CalificacionFinComentario != null)
            {
                NotaResumida = ((NotasA)App.SeleccionCurso).CalificacionFinComentario;
            }

            // The shared collection is cleared and refilled in place rather than replaced.
            Notas.Clear();
            HastaLoaded = false;
            OnPropertyChanged("PMostrarE");
            OnPropertyChanged("PMostrar");

            foreach (var item in _Notass)
            {
                Notas.Add(item);
            }
        }

        #region Operaciones

        /// <summary>
        /// Metodo para setear las notas
        /// </summary>
        void LoadNotas()
        {
            // Nothing is loaded without a selected course.
            if (App.SeleccionCurso != null)
            {
                // The backing field is set directly because the property setter would run
                // LoadNotasParse a second time.
                _SelectedFiltroCalificaciones = this.FiltroCalificaciones[0];
                LoadNotasParse();
            }
        }
        #endregion
    }
}

using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// The details of one course of the teacher.
    /// </summary>
    public class MisCursosMasDatosViewModel
    {
        public string Nombre { get; set; }
        public int MaxAlumnos { get; set; }
        public int MinPorAula { get; set; }
        public int MaxPorAula { get; set; }
        public DateTime FechaInscrDesde { get; set; }
        public DateTime FechaInscrHasta { get; set; }
        public string Idioma { get; set; }
        public double NotaMinAprobacion { get; set; }
        public string CursoRelacionadoNombre { get; set; }
        public string NombreCarrera { get; set; }
        public int OrdenDeCurso { get; set; }
        public double CantidadHorasPresencialesExigidas { get; set; }
        public double CantidadHorasPresencialesSugeridas { get; set; }
        /// <summary>
        /// Description of the course, as HTML.
        /// </summary>
        public string Descripcion { get; set; }
        /// <summary>
        /// When false the fields are shown read-only.
        /// </summary>
        public bool Editable { get; set; }

        public HtmlWebViewSource HtmlSource { get { return new HtmlWebViewSource { Html = Descripcion }; } }
    }
}

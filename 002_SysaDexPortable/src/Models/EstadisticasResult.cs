using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// The activity of one student, as texts made by the server.
    /// </summary>
    public class EstadisticasResult
    {
        /// <summary>
        /// Name of the student.
        /// </summary>
        public string Alumnos { get; set; }
        public string Sesion { get; set; }
        public string Foros { get; set; }
        public string Correos { get; set; }
        /// <summary>
        /// Grades of the evaluations.
        /// </summary>
        public string Notas { get; set; }
        /// <summary>
        /// Other grades.
        /// </summary>
        public string NotasTps { get; set; }

        public string Iniciales { get { return Varios.GetInitials(Alumnos); } }
    }
}

using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One presential hours certificate as the teacher edits it: read from
    /// GetHorasPresenciales and sent back in SaveHoraPresencial. IdHoraPresencial 0 is a new one.
    /// </summary>
    public class NuevaHoraPresencialViewModel
    {
        public int IdHoraPresencial { get; set; }
        public int IdAlumnoAula { get; set; }
        public string ApellidoNombreAlumno { get; set; }
        public DateTime? Fecha { get; set; }
        public int IdTipoCertificadoPresencial { get; set; }
        public int? IdInstitucion { get; set; }
        public double CantidadHoras { get; set; }
        public string Observaciones { get; set; }
        public bool Editable { get; set; }
        /// <summary>
        /// Password of the teacher, typed to confirm the change.
        /// </summary>
        public string Clave { get; set; }
        public int IdIdioma { get; set; }
    }
}

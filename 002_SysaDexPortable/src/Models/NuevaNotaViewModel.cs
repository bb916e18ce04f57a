using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One grade as the teacher edits it: read from GetNotasParaCalificar and sent back in
    /// SaveNota. IdAlumnoNota 0 is a new grade.
    /// </summary>
    public class NuevaNotaViewModel
    {
        public int IdAlumnoNota { get; set; }
        public int IdAlumnoAula { get; set; }
        public string ApellidoNombreAlumno { get; set; }
        public string Nombre { get; set; }
        public float Nota { get; set; }
        public bool NotaAnulada { get; set; }
        public DateTime? Fecha { get; set; }
        public string Comentario { get; set; }
        public DateTime? FechaHoraComentario { get; set; }
        public int? IdTipoNota { get; set; }
        public int? IdResultadoCursada { get; set; }
        public int? IdEstadoNota { get; set; }
        public bool Editable { get; set; }
        /// <summary>
        /// Password of the teacher, typed to confirm the change.
        /// </summary>
        public string Clave { get; set; }
        public int IdIdioma { get; set; }
    }
}

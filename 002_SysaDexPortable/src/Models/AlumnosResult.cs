/*
 * Holds one student of a classroom listing. Iniciales takes up to two capital letters from the
 * full name, e.g. "ana maría lópez" gives "AM".
 */
using SysaDex.Portable.Helpers;
using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One student of the teacher's classroom.
    /// </summary>
    public class AlumnosResult
    {
        public int IdAlumnoAula { get; set; }
        public string NombreCompleto { get; set; }
        public DateTime FechaInscripcion { get; set; }

        public string Iniciales { get { return Varios.GetInitials(NombreCompleto); } }
    }
}

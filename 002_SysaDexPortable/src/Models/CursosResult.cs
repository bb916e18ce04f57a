/*
 * Pairs a course with its career id and derives Iniciales from Nombre on each read.
 */
using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Models
{
    public class CursosResult
    {
        public int IdCurso { get; set; }
        public string Nombre { get; set; }
        public int IdCarrera { get; set; }

        public string Iniciales { get { return Varios.GetInitials(Nombre); } }
    }
}

using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One student with the presential hours done and those the course asks for.
    /// </summary>
    public class AlumnosHPResult
    {
        public int IdAlumnoAula { get; set; }
        public string NombreCompleto { get; set; }
        public double HorasCompletadas { get; set; }
        public double HorasExigidas { get; set; }
        public double HorasSugeridas { get; set; }

        public string Iniciales { get { return Varios.GetInitials(NombreCompleto); } }
    }
}

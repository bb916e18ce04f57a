/*
 * Holds one classroom entry; Iniciales is recomputed from Nombre through Varios.GetInitials on
 * every read, so it always follows the current Nombre.
 */
using SysaDex.Portable.Helpers;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    public class AulaActiva
    {
        public int IdAula { get; set; }

        public int IdAlumnoAula { get; set; }
        public bool Habilitado { get; set; }

        public string Nombre { get; set; }
        public System.DateTime fechainicio { get; set; }
        public System.DateTime fechafinalizacion { get; set; }
        public string Iniciales { get { return Varios.GetInitials(Nombre); } }
    }

}

using SysaDex.Portable.Helpers;
using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One class (event) of a module.
    /// </summary>
    public class ContenidosResult
    {
        public int IdEvento { get; set; }
        /// <summary>
        /// Name of the class followed by its files.
        /// </summary>
        public string NombreyArchivos { get; set; }
        public string Tipo { get; set; }
        public DateTime? FechaCalendario { get; set; }

        public string Iniciales { get { return Varios.GetInitials(NombreyArchivos); } }

        public string FechaAbreviada { get { return Varios.GetFechaAbreviada(FechaCalendario.GetValueOrDefault()); } }
    }
}

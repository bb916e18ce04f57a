using SysaDex.Portable.Helpers;
using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One course of the teacher.
    /// </summary>
    public class MisCursosResult
    {
        public int IdCurso { get; set; }
        public string Nombre { get; set; }
        public DateTime FechaInscrDesde { get; set; }
        public DateTime FechaInscrHasta { get; set; }

        public string Iniciales { get { return Varios.GetInitials(Nombre); } }

        /// <summary>
        /// The enrolment period, from one date to the other.
        /// </summary>
        public string Fechas { get { return Varios.GetFechaAbreviada(FechaInscrDesde) + " - " + Varios.GetFechaAbreviada(FechaInscrHasta); } }
    }
}

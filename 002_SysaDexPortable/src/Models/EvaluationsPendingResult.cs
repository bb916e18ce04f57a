/*
 * Data record for a pending evaluation with its dates, URL and type, plus read-only values
 * computed on each access: an abbreviated end date and initials from Helpers.Varios, and an
 * expired flag.
 */
using System;

namespace SysaDex.Portable.Models
{
    public class EvaluationsPendingResult
    {
        public int IdExamen { get; set; }
        public string Modulo { get; set; }
        public string Nombre { get; set; }
        public DateTime FechaPub { get; set; }
        public DateTime FechaHabDesde { get; set; }
        public DateTime FechaHabHasta { get; set; }

        public string FechaHabHastaAbreviada
        {
            get
            {
                return Helpers.Varios.GetFechaAbreviada(FechaHabHasta);
            }
        }

        /// <summary>
        /// Stored as received, not derived from FechaHabHasta, so it can disagree with Vencido.
        /// </summary>
        public int DiasHastaVto { get; set; }
        public string URL { get; set; }
        public string TipoExamen { get; set; }

        /// <summary>
        /// Compared with the local clock on every read, so a shown object can turn expired later;
        /// an end time equal to now already counts as expired.
        /// </summary>
        public bool Vencido
        {
            get
            {
                return (FechaHabHasta <= DateTime.Now);
            }
        }

        public string Iniciales
        {
            get { return Helpers.Varios.GetInitials(Nombre); }
        }
    }
}

using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One videoconference session of a module.
    /// </summary>
    public class VerVideoConferenciaResult
    {
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public DateTime? FechaCalendario { get; set; }
        /// <summary>
        /// True while the session can be joined through the link of the reply.
        /// </summary>
        public bool MostrarLink { get; set; }
        public string Estado { get; set; }

        /// <summary>
        /// Short date and time, empty without a date.
        /// </summary>
        public string FechaHoraShort { get { return string.Format("{0:g}", FechaCalendario); } }
    }
}

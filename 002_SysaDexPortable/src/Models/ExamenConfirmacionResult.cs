using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// An evaluation before it is taken, with the attempts the student already made.
    /// </summary>
    public class ExamenConfirmacionResult
    {
        public EXAMEN Examen { get; set; }
        /// <summary>
        /// The grades of earlier attempts, newest first.
        /// </summary>
        public List<ALUMNONOTA> Notas { get; set; }
    }
}

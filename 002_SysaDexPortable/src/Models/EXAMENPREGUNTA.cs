using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One question of an evaluation. It holds no link back to the evaluation, and nothing sets
    /// EXAMENRESPUESTA.EXAMENPREGUNTA, so the structure sent back in SaveExamen has no cycle.
    /// </summary>
    public class EXAMENPREGUNTA
    {
        public int idexamenpregunta { get; set; }
        public int numeroorden { get; set; }
        public string nombre { get; set; }
        public List<EXAMENRESPUESTA> Respuestas { get; set; }
        /// <summary>
        /// idexamenrespuesta of the answer chosen by the student; 0 when none.
        /// </summary>
        public int RespuestaSeleccionada { get; set; }
    }
}

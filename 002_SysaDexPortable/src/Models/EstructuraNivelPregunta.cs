using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// An evaluation with its questions and answers. Sent back in SaveExamen with the chosen
    /// answer of each question in RespuestaSeleccionada.
    /// </summary>
    public class EstructuraNivelPregunta
    {
        /// <summary>
        /// The evaluation itself, first item.
        /// </summary>
        public List<EXAMEN> Examenes { get; set; }
        public List<EXAMENPREGUNTA> Preguntas { get; set; }
    }
}

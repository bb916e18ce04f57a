using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// The student's presential hours in one classroom, for the news page.
    /// </summary>
    public class HorasPresencialesStatusResult
    {
        public string Aula { get; set; }
        public double HorasCompletadas { get; set; }
        public double HorasExigidas { get; set; }

        /// <summary>
        /// One line once the hours are complete; otherwise the hours done and those required.
        /// </summary>
        public string Descripcion
        {
            get
            {
                if (HorasCompletadas >= HorasExigidas)
                {
                    return MyResourcesX.Resources.HORAS_PRESENCIALES_CUMPLIDAS_TOTAL;
                }
                return MyResourcesX.Resources.HORAS_PRESENCIALES_CUMPLIDAS_PARCIAL + " " + HorasCompletadas + " - " +
                    MyResourcesX.Resources.HORAS_PRESENCIALES_CURSO_REQUIERE + " " + HorasExigidas;
            }
        }

        /// <summary>
        /// Classrooms with hours still missing are shown in bold.
        /// </summary>
        public FontAttributes FA { get { return HorasCompletadas < HorasExigidas ? FontAttributes.Bold : FontAttributes.None; } }
    }
}

/*
 * Evaluation query kinds numbered from one: Examenes_Pendientes 1, Examen_Confirmacion 2,
 * Examen_Estructura 3.
 */
namespace SysaDex.Portable.Models
{
    public enum TipoConsultaEvaluacion
    {
        Examenes_Pendientes=1,
        Examen_Confirmacion,
        Examen_Estructura,
    }
}

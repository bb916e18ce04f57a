/*
 * Two evaluation actions: Inicio is 1 and Fin follows implicitly as 2.
 */
namespace SysaDex.Portable.Models
{
    public enum TipoAccionEvaluacion
    {
        Inicio = 1,
        Fin,
    }
}

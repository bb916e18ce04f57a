/*
 * Note states numbered from one: Pendiente is 1, Rechazada 2, Confirmada 3.
 */
namespace SysaDex.Portable.Helpers
{
    public enum EstadosNota
    {
        Pendiente = 1,
        Rechazada,
        Confirmada
    }
}

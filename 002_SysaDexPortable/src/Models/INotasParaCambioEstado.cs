/*
 * Contract exposing one settable integer identifier, IdAlumnoNota.
 */
using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Models
{
    public interface INotasParaCambioEstado
    {
        int IdAlumnoNota { get; set; }
    }
}

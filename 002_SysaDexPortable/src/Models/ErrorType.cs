/*
 * Error categories; SinError is zero, so default(ErrorType) means no error, while Desconocido
 * stands apart at 999.
 */
namespace SysaDex.Portable.Models
{
    public enum ErrorType
    {
        SinError = 0,
        Internet = 1,
        Conexion = 2,
        Servidor = 3,
        Datos = 4,
        Proceso = 5,
        Token = 6,
        NoSoportadoPorElDispositivo = 7,
        Desconocido = 999
    }
}

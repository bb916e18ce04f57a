/*
 * Turns an error category into a localized message for the user.
 */
using SysaDex.Portable.Models;

namespace SysaDex.Portable.Helpers
{
    public static class ErrorHandler
    {
        /// <summary>
        /// Only Tipo affects the result; Titulo, Message and InnerException are accepted and
        /// ignored, so callers get a generic text without exception details.
        /// </summary>
        public static string Create(ErrorType Tipo, string Titulo, string Message, string InnerException = "")
        {
            return GetMensaje(Tipo);
        }
        #region Mensajes
        private static string GetMensaje(ErrorType Tipo)
        {

            // Each listed ErrorType maps to one resource string; any value without a case,
            // including members added to the enum later, falls to APP_ERROR_DEFAULT.
            switch (Tipo)
            {
                case ErrorType.Internet:
                    return MyResourcesX.Resources.APP_ERROR_SIN_INTERNET;
                case ErrorType.Conexion:
                    return MyResourcesX.Resources.APP_ERROR_CONEXION_SERVIDORES;
                case ErrorType.Servidor:
                    return MyResourcesX.Resources.APP_ERROR_FUERA_SERVICIO;
                case ErrorType.Proceso:
                    return MyResourcesX.Resources.APP_ERROR_PROCESO;
                // Token errors show the general system-error text, not a message of their own.
                case ErrorType.Token:
                    return MyResourcesX.Resources.APP_ERROR_SISTEMA;
                case ErrorType.NoSoportadoPorElDispositivo:
                    return MyResourcesX.Resources.APP_OPERACION_NO_SOPORTADA_DISPOSITIVO;
                default:
                    return MyResourcesX.Resources.APP_ERROR_DEFAULT;
            }

        }
        #endregion
    }
}

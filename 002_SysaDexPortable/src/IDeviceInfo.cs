namespace SysaDex.Portable
{
    /// <summary>
    /// Esta interfaz es para acceder a información del hardware del equipo. 
    /// Impelmenta IPHONE-X para saber si es o no el famoso dispositivo con la muesca superior
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Obtiene la información de si es un iPhoneX tiene el Notch o no. Ideal para contemplar la interfaz de
        /// usuario de Xamarin.Forms y presentarlo como corresponda
        /// </summary>
        /// <returns>Verdadero si es un Iphone X</returns>
        bool IsIphoneXDevice();
    }
}

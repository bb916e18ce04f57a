/*
 * Mail filter choices valued one to six; zero, the enum default, names none of them.
 */
namespace SysaDex.Portable.Helpers
{
    public enum FiltroMails
    {
        Recibidos=1,
        RecibidosNoLeidos=2,
        Enviados=3,
        PresentacionTareasConVto=4,
        UnCorreo=5,
        UnCorreoEnviado=6


    }
}

/*
 * Carries integer counters named mensaje*, with mensajeSaldo the only string, plus ver* values
 * that are ints rather than booleans; every member is a plain property with no logic.
 */
namespace SysaDex.Portable.Models
{
    public class NewsViewModel
    {
        public int mensajeNoLeidos { get; set; }
        public int mensajeForos { get; set; }
        public int mensajeCafeteria { get; set; }
        public int mensajeNoticias { get; set; }
        public int mensajeClases { get; set; }
        public int mensajeVideoConferencia { get; set; }
        public string mensajeSaldo { get; set; }
        public int verPrimeraVez { get; set; }
        public int verEncuesta { get; set; }
        public int verSaldo { get; set; }
        public int verClases { get; set; }
        public int verForos { get; set; }
        public int verVideoConferencia { get; set; }
    }
}

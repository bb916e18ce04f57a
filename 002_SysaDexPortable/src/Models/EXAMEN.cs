using System;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// An evaluation and its rules.
    /// </summary>
    public class EXAMEN
    {
        public string nombre { get; set; }
        /// <summary>
        /// Duration in minutes.
        /// </summary>
        public Nullable<int> Tiempo { get; set; }
        public bool SoloUnIntentoAlDia { get; set; }
        public int cantpregdificil { get; set; }
        public int cantpregfacil { get; set; }
        public int cantpregmedia { get; set; }
        public int NroIntentos { get; set; }
        public double NotaMinima { get; set; }
    }
}

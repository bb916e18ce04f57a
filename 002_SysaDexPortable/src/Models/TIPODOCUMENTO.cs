/*
 * Data record with an id, a nombre, Codigo_Externo, three alternative-language names and a
 * SoloLocal flag that may be null.
 */
using System;

namespace SysaDex.Portable.Models
{
    public class TIPODOCUMENTO
    {
        public int idtipodocumento { get; set; }
        public string nombre { get; set; }
        public string Codigo_Externo { get; set; }
        public string nombreidioma1 { get; set; }
        public Nullable<bool> SoloLocal { get; set; }
        public string nombreIdioma2 { get; set; }
        public string nombreIdioma3 { get; set; }
    }
}

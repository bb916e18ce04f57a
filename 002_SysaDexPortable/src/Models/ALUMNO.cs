/*
 * Plain data record keyed by idalumno; fechahabhasta and Idmotdeshab are nullable and may be
 * missing, while claveactivacion and activado always hold a value.
 */
using System;

namespace SysaDex.Portable.Models
{
    public class ALUMNO
    {
        public int idalumno { get; set; }
        public System.Nullable<System.DateTime> fechahabhasta { get; set; }
        public System.Nullable<int> Idmotdeshab { get; set; }
        public int claveactivacion { get; set; }
        public bool activado { get; set; }
    }
}

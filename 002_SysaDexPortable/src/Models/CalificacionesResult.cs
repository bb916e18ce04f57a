/*
 * Holds one grade row and derives display strings from it: initials from Nombre, a short date from
 * FechaNota, and three views of the Nota text split on spaces. The two subclasses add nothing.
 */
using SysaDex.Portable.Helpers;
using System;

namespace SysaDex.Portable.Models
{
    public class CalificacionesBase
    {
        public int IdAlumnoNota { get; set; }

        public DateTime? FechaNota { get; set; }

        public string Nombre { get; set; }

        public string Nota { get; set; }

        public string TipoNotaDisp { get; set; }
        public string TipoNota { get; set; }

        public int IdResultadoCursada { get; set; }

        public string Curso { get; set; }

        public int? IdTipoNota { get; set; }

        public string Anulada { get; set; }
        public int NotaCero { get; set; }
        public string Comentario { get; set; }
        public DateTime? FechaComentario { get; set; }


        [Newtonsoft.Json.JsonProperty]
        public string Estado { get; internal set; }

        /// <summary>
        /// A null FechaNota is turned into DateTime.MinValue before formatting.
        /// </summary>
        public string FechaAbreviada { get { return Varios.GetFechaAbreviada(FechaNota.GetValueOrDefault()); } }

        public string Iniciales { get { return Varios.GetInitials(Nombre); } }

        /// <summary>
        /// True only for the exact upper-case string X; null or any other value gives false.
        /// </summary>
        public bool AnuladaB { get { return Anulada == "X"; } }

        /// <summary>
        /// Nota must not be null, since ToString is called on it. For 8 Aprobado it yields 8 A, the
        /// first word plus the first letter of the last word. For 8 muy bueno it yields 8 b. A
        /// one-word note, or one ending in a space, is returned whole.
        /// </summary>
        public string NotaResumida
        {
            get
            {
                String[] subs = Nota.ToString().Split(new char[] { ' ' });
                if (subs.Length > 1 && subs[subs.Length - 1].Length>0)
                {
                    return subs[0] + " " + subs[subs.Length - 1].Substring(0, 1);
                }
                return Nota;
            }
        }

        /// <summary>
        /// First space-separated word, so 8 Aprobado gives 8 and an empty Nota gives an empty
        /// string.
        /// </summary>
        public string NotaSola
        {
            get
            {
                String[] subs = Nota.ToString().Split(new char[] { ' ' });
                return subs[0];
            }
        }
        /// <summary>
        /// Last word only, so 8 muy bueno gives bueno; the result is empty for a single word or a
        /// trailing space.
        /// </summary>
        public string AclaracionNota
        {
            get
            {
                String[] subs = Nota.ToString().Split(new char[] { ' ' });
                if (subs.Length > 1 && subs[subs.Length - 1].Length > 0)
                {
                    return subs[subs.Length - 1];
                }
                return "";
            }
        }
    }
    
    public class CalificacionesResult :CalificacionesBase
    {
        public CalificacionesResult()
        {
        }
    }

    public class OtrosIntentosResult : CalificacionesBase
    {
        public OtrosIntentosResult()
        {
        }
    }
    
}

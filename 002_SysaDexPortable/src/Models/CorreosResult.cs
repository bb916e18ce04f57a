/*
 * Models one mail message with its recipients, attachment and audio references, and builds two
 * comma-separated strings from the recipient list. Recipient ids also exist as a separate
 * DestinatariosIds array, which neither computed property reads. DestCorreo is the recipient
 * entry, whose label appends the user type in parentheses.
 */
using System;
using System.Collections.Generic;

namespace SysaDex.Portable.Models
{
    public class CorreoResult
    {
        public int IdMsgCorreo { get; set; }
        public int IdMsgCorreodest { get; set; }
        public int? IdMsgCorreoProx { get; set; }
        public int? IdMsgCorreoAnt { get; set; }
        public string Asunto { get; set; }
        public DateTime FechaHoraCreacion { get; set; }
        public int IdUsuarioRemitente { get; set; }
        public string De { get; set; }
        public string Tarea { get; set; }
        public int IdEvento { get; set; }

        public string NombreArchivo { get; set; }
        public string UrlArchivo { get; set; }

        public string Contenido { get; set; }
        public int? IdArchivoAudio { get; set; }
        public string NombreAudio { get; set; }

        public int[] DestinatariosIds { get; set; }
        public List<DestCorreo> Destinatarios { get; set; }
        public bool TodosLosAlumnos { get; set; }
        public bool TodosLosProfesores { get; set; }
        public bool TodosLosDepartamentos { get; set; }
        public int IdIdiomaAlumnos { get; set; }
        public string PathLocalArchivo { get; set; }
        #region Campos Calculados
        /// <summary>
        /// Devuelve los nombres de los destinatarios, hasta un máximo de tres, separados por comas
        /// </summary>
        public string Para
        {
            get
            {
                // Whether to add a comma depends on output still being empty, so a recipient whose
                // Nombre is null or empty adds nothing and the next name gets no leading comma.
                string output = "";
                int cnt = 0;
                if (Destinatarios != null)
                {
                    foreach (DestCorreo Destinatario in Destinatarios)
                    {
                        cnt++;
                        output += (output == String.Empty ? "" : ",") + Destinatario.Nombre;
                        // The ellipsis is added as soon as the third name is written, whether or
                        // not more follow: three recipients A, B and C give A,B,C...
                        if (cnt == 3)
                        {
                            output += "...";
                            break;
                        }
                    }
                }

                return output;
            }
        }
        /// <summary>
        /// Devuelve los Ids de los usuarios destinatarios y del remitente, separados por comas
        /// </summary>
        public string ParaIds
        {
            get
            {
                string output = "";
                int cnt = 0;
                if (Destinatarios != null)
                {
                    foreach (DestCorreo Destinatario in Destinatarios)
                    {
                        cnt++;
                        output += (output == String.Empty ? "" : ",") + Destinatario.IdUsuario.ToString();

                    }
                }
                // The sender id is always appended last, even when Destinatarios is null.
                // Recipients 5 and 9 with sender 17 give 5,9,17, and no recipients give 17. Ids
                // are not deduplicated.
                output += (output == String.Empty ? "" : ",") + IdUsuarioRemitente.ToString();
                return output;
            }
        }
        #endregion

    }

    public class DestCorreo
    {
        public int IdUsuario { get; set; }
        public string Nombre { get; set; }
        public string TipoUsuario { get; set; }

        public string Texto {
            get
            {
                // A null or whitespace TipoUsuario leaves just Nombre; otherwise the result is
                // Nombre followed by a space and TipoUsuario in parentheses.
                return Nombre + (string.IsNullOrWhiteSpace(TipoUsuario) ? "" : " (" + TipoUsuario + ")");
            }
        }

        public string UrlFoto { get; set; }

    }
}

/*
 * Flat data record for a user account: nick, names, address, contact, document and birth data,
 * type and reference ids, the clave, a photo file id, a mail preference, CodigoRepresentante,
 * FechaAlta and an eliminado flag.
 */
using System;

namespace SysaDex.Portable.Models
{
    public class USUARIO
    {
        public int idusuario { get; set; }
        public string nick { get; set; }
        public string nombre { get; set; }
        public string domicilio { get; set; }
        public string apellido { get; set; }
        public string localidad { get; set; }
        public string codigopostal { get; set; }
        public string email { get; set; }
        public string numerodocumento { get; set; }
        public Nullable<System.DateTime> fechanacimiento { get; set; }
        public string sexo { get; set; }
        /// <summary>
        /// idtipousuario and idtipodocumento are plain ints, so when absent they hold 0, whereas
        /// the other ids below are nullable.
        /// </summary>
        public int idtipousuario { get; set; }
        /// <summary>
        /// These ids share names with keys of ESTADOCIVIL, PAIS and PROVINCIA, but no navigation
        /// property or check links them here; idpais_nacionalidad and idpais_residencia are
        /// separate and may differ.
        /// </summary>
        public Nullable<int> idestadocivil { get; set; }
        public Nullable<int> idpais_nacionalidad { get; set; }
        public Nullable<int> idprovincia { get; set; }
        public int idtipodocumento { get; set; }
        public Nullable<int> idpais_residencia { get; set; }
        public string telefonoprincipal { get; set; }
        public string telefonosecundario { get; set; }
        public string clave { get; set; }
        public Nullable<int> idarchivo_foto { get; set; }
        public Nullable<bool> MensajesporMail { get; set; }
        public string CodigoRepresentante { get; set; }
        public Nullable<System.DateTime> FechaAlta { get; set; }
        public bool eliminado { get; set; }
    }
}

/*
 * Icon glyphs stored as one-character strings in the Unicode Private Use Area, which show as icons
 * only in a Label whose font maps those code points, such as one styled by FontsAwesome.GetFont.
 * The fields form two blocks, M_-prefixed and all-capitals; ItemMenuDisplay carries such a string
 * in Icon next to a Style and FontAttributes.
 */
namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Fields are static readonly, not const, so they cannot serve as case labels or attribute
    /// arguments, though XAML can still reach them through x:Static.
    /// </summary>
    public class IconF
    {
        #region ICONS
        /// <summary>
        /// Each escape is a single UTF-16 character; which glyph, if any, appears depends on the
        /// font family the Label uses.
        /// </summary>
        public static readonly string M_Idioma = "\uf1ab";
        public static readonly string M_Home = "\uf015";
        /// <summary>
        /// Same code point as LLAVE; the two are separate fields, so changing one leaves the other
        /// as it is.
        /// </summary>
        public static readonly string M_Login = "\uf084";
        public static readonly string M_Lateral = "\uf0c9";
        public static readonly string M_Registracion = "\uf2bb";
        public static readonly string M_OlvidoClave = "\uf059";
        public static readonly string M_CambioClave = "\uf21B";
        public static readonly string M_CambioImagen = "\uf030";
        public static readonly string M_CambioAula = "\uf362";
        public static readonly string M_Novedades = "\uf1ea";
        public static readonly string M_Preinscripcion = "\uf573";
        public static readonly string M_MiCuenta = "\uf155";
        public static readonly string M_MiQR = "\uf029";
        public static readonly string M_LeerCorreo = "\uf1fa";
        /// <summary>
        /// Same code point as MAIL_CERRADO.
        /// </summary>
        public static readonly string M_Correo = "\uf0e0";
        /// <summary>
        /// Same code point as RESPONDER.
        /// </summary>
        public static readonly string M_ResponderCorreo = "\uf3e5";
        public static readonly string M_Cartelera = "\uf51b";
        public static readonly string M_Contenidos = "\uf51c";
        public static readonly string M_Calendario = "\uf073";
        public static readonly string M_Documentos = "\uf07b";
        public static readonly string M_VideoConferencia = "\uf008";
        public static readonly string M_Examenes = "\uf4fc";
        public static readonly string M_Calificaciones = "\uf559";
        public static readonly string M_CalificarAlumnos = "\uf4ff";
        public static readonly string M_MisCursos = "\uf430";
        public static readonly string M_Herramientas = "\uf7d9";
        public static readonly string M_EstadisticasAlumnos = "\uf1ec";
        public static readonly string M_MensajeriaInterna = "\uf075";
        public static readonly string M_AvisosRapidos = "\uf249";
        public static readonly string M_HorasPresenciales = "\uf554";
        public static readonly string M_CerrarSesion = "\uf2f5";

        public static readonly string PORTAPAPELES = "\uf328";
        public static readonly string VERIFICADO_TILDE = "\uf058";
        public static readonly string COPIAR = "\uf24d";
        public static readonly string DOWNLOAD = "\uf019";
        public static readonly string EDITAR = "\uf044";
        public static readonly string ADVERTENCIA = "\uf071";
        public static readonly string AGREGAR = "\uf067";
        public static readonly string ARCHIVO_EXCEL = "\uf1c3";
        public static readonly string ARCHIVO_TEXTO = "\uf15c";
        public static readonly string ARCHIVO_IMAGEN = "\uf1c5";
        public static readonly string ARCHIVO_PDF = "\uf1c1";
        public static readonly string ARCHIVO_VIDEO = "\uf1c8";
        public static readonly string ARCHIVO_GENERICO = "\uf15b";
        public static readonly string ARCHIVO_WORD = "\uf1c2";
        public static readonly string ARCHIVO_ZIP = "\uf1c6";
        public static readonly string ARCHIVO_AUDIO = "\uf1c7";
        public static readonly string ARCHIVO_DESCARGA = "\uf56d";
        public static readonly string ARCHIVO_SUBIR = "\uf574";
        public static readonly string ARCHIVO_ADJUNTO = "\uf0c6";
        public static readonly string CIRCULO = "\uf111";
        public static readonly string LLAVE = "\uf084";
        public static readonly string USUARIO = "\uf007";
        public static readonly string CANDADO = "\uf023";
        public static readonly string ALUMNO = "\uf501";
        public static readonly string REFRESH = "\uf021";
        /// <summary>
        /// Holds a different code point from RESPONDER, so the two actions get distinct glyphs.
        /// </summary>
        public static readonly string RESPONDER_A_TODOS = "\uf122";
        public static readonly string RESPONDER = "\uf3e5";
        public static readonly string REENVIAR = "\uf064";
        public static readonly string SIGUIENTE = "\uf051";
        public static readonly string AVANZAR_AL_FINAL = "\uf050";
        public static readonly string ANTERIOR = "\uf048";
        public static readonly string AVANZAR_AL_PRIMERO = "\uf049";
        public static readonly string MAIL_ABIERTO = "\uf2b6";
        public static readonly string MAIL_CERRADO = "\uf0e0";
        public static readonly string TAREAS = "\uf0ae";
        public static readonly string ATRAS = "\uf359";
        public static readonly string ANULADO = "\uf05e";
        public static readonly string FILTRO = "\uf0b0";
        public static readonly string HERRAMIENTA = "\uf0ad";
        public static readonly string BUSCAR = "\uf002";
        public static readonly string CANCELAR = "\uf057";
        /// <summary>
        /// A new glyph needs only a new field here, but its code point must exist in the font
        /// family the Label uses or it will not appear as an icon.
        /// </summary>
        public static readonly string VOLVER = "\uf0e2";


        #endregion
    }
}

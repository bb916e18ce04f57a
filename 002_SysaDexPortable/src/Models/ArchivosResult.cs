using SysaDex.Portable.Helpers;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One file of a class.
    /// </summary>
    public class ArchivosResult
    {
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Server path under Constants.DocsFolder, or a full address.
        /// </summary>
        public string Path { get; set; }

        public string Icon { get { return Varios.GetIconFileType(Path); } }
    }
}

/*
 * Data record with an idprovincia and a nombre.
 */
namespace SysaDex.Portable.Models
{
    public class PROVINCIA
    {
        public int idprovincia { get; set; }
        public string nombre { get; set; }
    }
}

/*
 * Data record with an idpais and a nombre.
 */
namespace SysaDex.Portable.Models
{
    public class PAIS
    {
        public int idpais { get; set; }
        public string nombre { get; set; }
    }
}

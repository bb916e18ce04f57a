/*
 * Data record with an idestadocivil, a nombre and three alternative-language names, nombreIdioma1
 * to nombreIdioma3.
 */
namespace SysaDex.Portable.Models
{
    public class ESTADOCIVIL
    {
        public int idestadocivil { get; set; }
        public string nombre { get; set; }
        public string nombreIdioma1 { get; set; }
        public string nombreIdioma2 { get; set; }
        public string nombreIdioma3 { get; set; }
    }
}

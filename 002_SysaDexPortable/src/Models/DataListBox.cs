/*
 * Generic Id and Nombre pair used by the lookup lists in responses.
 */
namespace SysaDex.Portable.Models
{
    public class DataListBox
    {
        public DataListBox()
        {
        }
        public int Id { get; set; }
        public string Nombre { get; set; }

    }
}

/*
 * Models a two-level menu: MenuSimpleResult adds a Hijos list typed as plain MenuItemResult, so
 * children cannot hold children of their own.
 */
namespace SysaDex.Portable.Models
{


    public class MenuItemResult
    {
        public MenuItemResult()
        {
        }       

        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Vista { get; set; }
        public int Orden { get; set; }
    }

    public class MenuSimpleResult :MenuItemResult
    {
        public MenuSimpleResult()
        {
        }       

        public System.Collections.Generic.List<MenuItemResult> Hijos { get; set; }
    }
}

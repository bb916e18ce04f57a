/*
 * Formats a DestCorreo for the Telerik autocomplete as its Nombre followed by its TipoUsuario in
 * parentheses.
 */
using SysaDex.Portable.Models;

using Telerik.XamarinForms.Input.AutoCompleteView;

namespace SysaDex.Portable.Helpers
{
    public class DestCorreoFormatter : IDisplayTextFormatter
    {
        #region IDisplayTextFormatter implementation
        public string FormatItem(object item)
        {
            // An item that is not a DestCorreo becomes null here, and reading Nombre then throws.
            var dest = item as DestCorreo;
            return
                string.Format("{0} ({1})", dest.Nombre, dest.TipoUsuario);
        }        
        #endregion
    }
}

/*
 * Menu data for the UI: ItemMenuDisplay describes one entry with its localized name, target view
 * type and icon settings, and MenuList is a list of such entries under a localized heading.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    public class ItemMenuDisplay
    {
        public string Item { get; set; }
        string _DisplayName = "";
        public string DisplayName
        {

            get
            {
                // A non-blank Item takes priority: the name comes from the resources by that key,
                // and any value set through DisplayName is ignored.
                if (!string.IsNullOrWhiteSpace(Item))
                    return MyResourcesX.Resources.GetValue(Item);
                return _DisplayName;
            }
            set
            {
                _DisplayName = value;
            }
        }
        public Type View { get; set; }
        public string Icon { get; set; }
        public Style IconFF { get; set; }
        public FontAttributes IconFA { get; set; }


    }
    public class MenuList : System.Collections.Generic.List<ItemMenuDisplay>
    {
        string _Heading;
        public string Heading
        {
            get
            {
                // Only an empty string gives "."; any other value is used as a resource key.
                if (_Heading != "")
                    return MyResourcesX.Resources.GetValue(_Heading);
                return ".";
            }
            set
            {
                _Heading = value;
            }
        }
        public System.Collections.Generic.List<ItemMenuDisplay> Menu
        {
            get
            {
                // Returns this same instance, giving bindings a property path to the items.
                return this;
            }
        }
    }
}

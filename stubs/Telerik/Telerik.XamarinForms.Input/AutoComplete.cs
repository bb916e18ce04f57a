// Stand-in for the RadAutoCompleteView helper types of Telerik UI for Xamarin (Telerik.XamarinForms.Input):
// its enums, event arguments and display text formatter.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input.AutoComplete
{
    public enum SuggestionsDisplayMode
    {
        Plain,
        Tokens
    }

    public enum CompletionMode
    {
        StartsWith,
        Contains
    }

    public class SuggestionItemSelectedEventArgs : EventArgs
    {
        public SuggestionItemSelectedEventArgs(object dataItem)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; }
    }

    public class FilteredItemsChangedEventArgs : EventArgs
    {
    }
}

namespace Telerik.XamarinForms.Input.AutoCompleteView
{
    public interface IDisplayTextFormatter
    {
        string FormatItem(object item);
    }

    /// <summary>
    /// Turns a property name written in XAML into a formatter that shows that property.
    /// </summary>
    public class DisplayTextFormatterTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new PropertyFormatter(value);
        }

        private class PropertyFormatter : IDisplayTextFormatter
        {
            private readonly string path;

            public PropertyFormatter(string path)
            {
                this.path = path;
            }

            public string FormatItem(object item)
            {
                return RadAutoCompleteView.PropertyText(item, path);
            }
        }
    }
}

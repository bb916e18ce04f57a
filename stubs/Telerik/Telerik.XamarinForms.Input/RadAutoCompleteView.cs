// Stand-in for Telerik UI for Xamarin's RadAutoCompleteView (Telerik.XamarinForms.Input): the typed Text filters
// ItemsSource by the TextSearchPath value into FilteredItems; a picked suggestion becomes a token.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.XamarinForms.Input.AutoComplete;
using Telerik.XamarinForms.Input.AutoCompleteView;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>
    /// This stub renders no entry or suggestion list, unlike Telerik's control. Watermark,
    /// SuggestionViewHeight, ShowSuggestionView and the three templates are stored, but no code
    /// here reads them, so they change nothing.
    /// </summary>
    public class RadAutoCompleteView : View
    {
        #region Properties
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty TextSearchPathProperty =
            BindableProperty.Create(nameof(TextSearchPath), typeof(string), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create(nameof(DisplayMode), typeof(SuggestionsDisplayMode), typeof(RadAutoCompleteView), SuggestionsDisplayMode.Plain);
        public static readonly BindableProperty DisplayTextFormatterProperty =
            BindableProperty.Create(nameof(DisplayTextFormatter), typeof(IDisplayTextFormatter), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty SuggestionViewHeightProperty =
            BindableProperty.Create(nameof(SuggestionViewHeight), typeof(double), typeof(RadAutoCompleteView), -1d);
        public static readonly BindableProperty ShowSuggestionViewProperty =
            BindableProperty.Create(nameof(ShowSuggestionView), typeof(bool), typeof(RadAutoCompleteView), true);
        public static readonly BindableProperty CompletionModeProperty =
            BindableProperty.Create(nameof(CompletionMode), typeof(CompletionMode), typeof(RadAutoCompleteView), CompletionMode.StartsWith);
        public static readonly BindableProperty SuggestionItemTemplateProperty =
            BindableProperty.Create(nameof(SuggestionItemTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty ShowMoreTemplateProperty =
            BindableProperty.Create(nameof(ShowMoreTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty NoResultsTemplateProperty =
            BindableProperty.Create(nameof(NoResultsTemplate), typeof(DataTemplate), typeof(RadAutoCompleteView), null);
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RadAutoCompleteView), null, BindingMode.TwoWay, propertyChanged: OnTextChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string TextSearchPath
        {
            get => (string)GetValue(TextSearchPathProperty);
            set => SetValue(TextSearchPathProperty, value);
        }

        public SuggestionsDisplayMode DisplayMode
        {
            get => (SuggestionsDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
        }

        /// <summary>
        /// In XAML a property name is enough: the formatter then shows that property of the item.
        /// </summary>
        [TypeConverter(typeof(DisplayTextFormatterTypeConverter))]
        public IDisplayTextFormatter DisplayTextFormatter
        {
            get => (IDisplayTextFormatter)GetValue(DisplayTextFormatterProperty);
            set => SetValue(DisplayTextFormatterProperty, value);
        }

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public double SuggestionViewHeight
        {
            get => (double)GetValue(SuggestionViewHeightProperty);
            set => SetValue(SuggestionViewHeightProperty, value);
        }

        public bool ShowSuggestionView
        {
            get => (bool)GetValue(ShowSuggestionViewProperty);
            set => SetValue(ShowSuggestionViewProperty, value);
        }

        public CompletionMode CompletionMode
        {
            get => (CompletionMode)GetValue(CompletionModeProperty);
            set => SetValue(CompletionModeProperty, value);
        }

        public DataTemplate SuggestionItemTemplate
        {
            get => (DataTemplate)GetValue(SuggestionItemTemplateProperty);
            set => SetValue(SuggestionItemTemplateProperty, value);
        }

        public DataTemplate ShowMoreTemplate
        {
            get => (DataTemplate)GetValue(ShowMoreTemplateProperty);
            set => SetValue(ShowMoreTemplateProperty, value);
        }

        public DataTemplate NoResultsTemplate
        {
            get => (DataTemplate)GetValue(NoResultsTemplateProperty);
            set => SetValue(NoResultsTemplateProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ObservableCollection<object> Tokens { get; } = new ObservableCollection<object>();

        /// <summary>
        /// The suggestions on show; null while the suggestion view is closed.
        /// </summary>
        public IList<object> FilteredItems { get; private set; }
        #endregion

        public event EventHandler<SuggestionItemSelectedEventArgs> SuggestionItemSelected;
        public event EventHandler<FilteredItemsChangedEventArgs> FilteredItemsChanged;

        #region Methods
        /// <summary>
        /// Opens the suggestions for the current text; with no text every item is suggested.
        /// </summary>
        public void ShowSuggestions()
        {
            Filter(Text ?? "");
        }

        /// <summary>
        /// What a tap on a suggestion does: the event first, then the item becomes a token (or the
        /// text in Plain mode) and the suggestions close.
        /// </summary>
        public void SelectSuggestion(object item)
        {
            SuggestionItemSelected?.Invoke(this, new SuggestionItemSelectedEventArgs(item));
            if (DisplayMode == SuggestionsDisplayMode.Tokens)
            {
                Tokens.Add(item);
                Text = "";
            }
            else
            {
                Text = FormatItem(item);
            }
            SetFilteredItems(null);
        }

        /// <summary>
        /// The text shown for a picked item: the formatter's, else the TextSearchPath value.
        /// </summary>
        public string FormatItem(object item)
        {
            return DisplayTextFormatter != null ? DisplayTextFormatter.FormatItem(item) : SearchText(item);
        }

        /// <summary>
        /// The TextSearchPath value of an item, the text a suggestion shows and is matched by.
        /// </summary>
        public string SearchText(object item)
        {
            return PropertyText(item, TextSearchPath);
        }

        internal static string PropertyText(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return item?.ToString() ?? "";
            return item.GetType().GetProperty(path)?.GetValue(item)?.ToString() ?? "";
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RadAutoCompleteView)bindable;
            var text = (string)newValue;
            if (string.IsNullOrEmpty(text))
                view.SetFilteredItems(null);
            else
                view.Filter(text);
        }

        private void Filter(string text)
        {
            var items = ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
            SetFilteredItems(items.Where(i => Matches(SearchText(i), text)).ToList());
        }

        private bool Matches(string value, string text)
        {
            return CompletionMode == CompletionMode.Contains
                ? value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                : value.StartsWith(text, StringComparison.OrdinalIgnoreCase);
        }

        private void SetFilteredItems(IList<object> items)
        {
            if (items == null && FilteredItems == null)
                return;
            FilteredItems = items;
            FilteredItemsChanged?.Invoke(this, new FilteredItemsChangedEventArgs());
        }
        #endregion
    }
}

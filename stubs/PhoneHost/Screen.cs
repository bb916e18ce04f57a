// Stand-in for the phone's display: the page that shows, as text, with a number on each element a user can
// act on (commands name them by number or text).
using System.Globalization;
using System.Text.RegularExpressions;
using Telerik.XamarinForms.Barcode;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.PdfViewer;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.PhoneHost
{
    /// <summary>An element a user can act on.</summary>
    public sealed class Item
    {
        public int Number;
        public string Text;
        /// <summary>The field's own name (placeholder, title).</summary>
        public List<string> Names = new List<string>();
        /// <summary>The label before the field.</summary>
        public string Label = "";
        public Action Tap;
        public Action<string> Type;
        /// <summary>Picks a choice by text or number; false when none matches.</summary>
        public Func<string, bool> Pick;
        public VisualElement Element;
    }

    public sealed class Screen
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews =
            new System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        public readonly List<string> Lines = new List<string>();
        public readonly List<Item> Items = new List<Item>();
        private readonly HashSet<Label> besideBoxes = new HashSet<Label>();
        private bool interactive = true;
        private string lastLabel;
        private string indent = "";

        /// <summary>Builds the screen of the page on show (on the UI thread).</summary>
        public static Screen Build(IReadOnlyList<Page> chain, AlertArguments alert)
        {
            var screen = new Screen();
            var page = chain[chain.Count - 1];
            var popup = RadPopup.GetPopup(page);
            var popupOpen = popup != null && popup.IsOpen && popup.Content != null;
            screen.Lines.Add("== " + (string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ") + "(" + page.GetType().Name + ") ==");
            screen.interactive = alert == null && !(popupOpen && popup.IsModal);
            foreach (var p in chain)
            {
                foreach (var tool in p.ToolbarItems)
                {
                    var item = tool;
                    screen.Add("(toolbar) " + item.Text, item.Text, () => ((IMenuItemController)item).Activate());
                }
            }
            if (page is ContentPage content)
                screen.Walk(content.Content);
            if (popupOpen)
            {
                screen.interactive = alert == null;
                screen.Lines.Add("-- popup --");
                screen.Walk(popup.Content);
            }
            if (alert != null)
            {
                screen.interactive = true;
                screen.Lines.Add("-- alert: " + alert.Title + " --");
                screen.Text(alert.Message);
                if (alert.Accept != null)
                    screen.Add("[ " + alert.Accept + " ]", alert.Accept, () => alert.SetResult(true));
                screen.Add("[ " + alert.Cancel + " ]", alert.Cancel, () => alert.SetResult(false));
            }
            return screen;
        }

        #region Output
        private void Text(string text)
        {
            text = Clean(text);
            if (text.Length > 0)
                Lines.Add(indent + text);
        }

        private Item Add(string line, string text, Action tap, VisualElement element = null)
        {
            var item = new Item { Text = Clean(text), Tap = tap, Element = element };
            if (interactive)
            {
                item.Number = Items.Count + 1;
                Items.Add(item);
                Lines.Add(indent + "[" + item.Number + "] " + Clean(line));
            }
            else
            {
                Lines.Add(indent + "    " + Clean(line));
            }
            return item;
        }

        /// <summary>
        /// A field goes by its own name (placeholder, title), else by the label before it.
        /// </summary>
        private Item Field(string name, string value, VisualElement element)
        {
            name = Clean(name);
            if (!name.Any(char.IsLetterOrDigit))
                name = "";
            var label = (lastLabel ?? "").TrimEnd(':', ' ');
            var shown = name.Length > 0 ? name : label.Length > 0 ? label : element.GetType().Name;
            var item = Add(shown + ": " + value + State(element), shown, null, element);
            if (name.Length > 0)
                item.Names.Add(name);
            item.Label = label;
            return item;
        }

        private static string State(VisualElement element)
        {
            return element.IsEnabled ? "" : " (disabled)";
        }

        /// <summary>One line: no icon glyphs, no line breaks.</summary>
        private static readonly Dictionary<char, string> Icons = typeof(SysaDex.Portable.Helpers.IconF)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Select(f => (f.Name, Glyph: f.GetValue(null) as string))
            .Where(f => f.Glyph?.Length == 1)
            .GroupBy(f => f.Glyph[0])
            .ToDictionary(g => g.Key, g => g.First().Name);

        public static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            // Font Awesome glyphs (private use area) show as the app's name for them, e.g. "(ANULADO)".
            text = string.Concat(text.Select(c => c < '\uE000' || c > '\uF8FF' ? c.ToString() : Icons.TryGetValue(c, out var name) ? "(" + name + ")" : ""));
            return Regex.Replace(text, @"\s+", " ").Trim();
        }
        #endregion

        #region Walk
        private void Walk(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            // Only the first TapGestureRecognizer is used, and a single tap command fires it
            // through SendTapped even when its NumberOfTapsRequired is higher. On a phone every
            // recognizer reacts, and a double-tap recognizer needs two taps.
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                var texts = TextsOf(element);
                Add("(tap) " + texts, texts, () => tap.SendTapped(view), view);
                return;
            }
            switch (element)
            {
                case Label label when besideBoxes.Contains(label):
                    break;
                case Label label:
                    var text = Clean(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                    if (text.Length > 0)
                    {
                        Lines.Add(indent + text);
                        lastLabel = text;
                    }
                    break;
                case Button button:
                    Add("[ " + button.Text + " ]" + State(button), button.Text, () =>
                    {
                        if (button.IsEnabled)
                            button.SendClicked();
                    }, button);
                    break;
                case Entry entry:
                    TextField(entry, entry.Placeholder, entry.Text, entry.IsPassword, entry.IsReadOnly, v => entry.Text = v);
                    break;
                case Editor editor:
                    TextField(editor, editor.Placeholder, editor.Text, false, editor.IsReadOnly, v => editor.Text = v);
                    break;
                case Picker picker:
                    PickerField(picker);
                    break;
                case DatePicker datePicker:
                    Field(null, datePicker.Date.ToString("d"), datePicker).Type = v => datePicker.Date = ParseDate(v);
                    break;
                case CheckBox checkBox:
                    Add((checkBox.IsChecked ? "[x] " : "[ ] ") + NearLabel(checkBox), NearLabel(checkBox), () => checkBox.IsChecked = !checkBox.IsChecked, checkBox);
                    break;
                case RadCheckBox radCheckBox:
                    Add((radCheckBox.IsChecked == true ? "[x] " : "[ ] ") + NearLabel(radCheckBox), NearLabel(radCheckBox), () => radCheckBox.IsChecked = radCheckBox.IsChecked != true, radCheckBox);
                    break;
                case RadioButton radio:
                    var content = radio.Content is View radioView ? TextsOf(radioView) : radio.Content?.ToString();
                    Add((radio.IsChecked ? "(o) " : "( ) ") + content, content, () => radio.IsChecked = true, radio);
                    break;
                case ProgressBar progress:
                    Text("progress: " + progress.Progress.ToString("P0", CultureInfo.InvariantCulture));
                    break;
                case ActivityIndicator activity:
                    if (activity.IsRunning)
                        Text("(busy...)");
                    break;
                case WebView web:
                    Text("web: " + (web.Source is HtmlWebViewSource html ? Regex.Replace(html.Html ?? "", "<[^>]*>", " ")
                        : (web.Source as UrlWebViewSource)?.Url));
                    break;
                case ListView list:
                    WalkList(list);
                    break;
                case ItemsView items:
                    WalkItems(items);
                    break;
                case IndicatorView indicator:
                    Text("(" + (indicator.Position + 1) + "/" + indicator.Count + ")");
                    break;
                case RadBusyIndicator busy:
                    if (busy.IsBusy)
                        Text("(busy...)");
                    else
                        Walk(busy.Content);
                    break;
                case RadExpander expander:
                    var header = TextsOf(expander.Header);
                    Add((expander.IsExpanded ? "v " : "> ") + header, header, () => expander.IsExpanded = !expander.IsExpanded, expander);
                    if (expander.IsExpanded)
                        Nested(expander.Content);
                    break;
                case RadSideDrawer drawer:
                    Walk(drawer.MainContent);
                    if (drawer.IsOpen)
                    {
                        Lines.Add(indent + "-- menu --");
                        Walk(drawer.DrawerContent);
                    }
                    break;
                case RadAutoCompleteView auto:
                    AutoComplete(auto);
                    break;
                case RadNumericInput numeric:
                    var number = numeric.Value == null ? "" : string.Format(CultureInfo.CurrentCulture, numeric.StringFormat ?? "{0}", numeric.Value);
                    Field(null, number, numeric).Type = v => numeric.Value = double.Parse(v, CultureInfo.CurrentCulture);
                    break;
                case RadDateTimePicker dateTime:
                    Field(null, dateTime.Date?.ToString("g") ?? "", dateTime).Type = v => dateTime.Date = ParseDate(v);
                    break;
                case RadCalendar calendar:
                    Field("calendar", calendar.SelectedDate?.ToString("d") ?? "", calendar).Type = v => calendar.SelectedDate = ParseDate(v);
                    if (calendar.SelectedDate != null)
                    {
                        foreach (var a in calendar.GetAppointmentsForDate(calendar.SelectedDate.Value))
                            Text("  - " + a.StartDate.ToString("t") + "-" + a.EndDate.ToString("t") + " " + a.Title + (string.IsNullOrEmpty(a.Detail) ? "" : ": " + a.Detail));
                    }
                    break;
                case RadBarcode barcode:
                    Text("barcode: " + barcode.Value);
                    break;
                case RadPdfViewer pdf:
                    Text("pdf: " + pdf.Source);
                    break;
                case RadPdfViewerToolbar _:
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
                        Walk(child);
                    break;
                default:
                    foreach (var child in element.LogicalChildren)
                        Walk(child);
                    break;
            }
        }

        private void Nested(Element element)
        {
            var outer = indent;
            indent += "  ";
            Walk(element);
            indent = outer;
        }

        /// <summary>The texts inside an element, on one line.</summary>
        private static string TextsOf(Element element)
        {
            var inner = new Screen { interactive = false };
            if (element is View view && view.GestureRecognizers.Count > 0)
            {
                foreach (var child in element.LogicalChildren)
                    inner.Walk(child);
            }
            else
            {
                inner.Walk(element);
            }
            return string.Join(" | ", inner.Lines.Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        /// <summary>A check box's label: the label beside it, else the one before.</summary>
        private string NearLabel(View view)
        {
            if (view.Parent is Layout<View> layout)
            {
                var index = layout.Children.IndexOf(view);
                var next = layout.Children.Skip(index + 1).OfType<Label>().FirstOrDefault(l => l.IsVisible);
                if (next != null)
                {
                    besideBoxes.Add(next);
                    return Clean(next.Text);
                }
            }
            return lastLabel ?? "";
        }

        private void TextField(InputView input, string placeholder, string value, bool password, bool readOnly, Action<string> set)
        {
            var shown = password ? new string('*', (value ?? "").Length) : value;
            var item = Field(placeholder, "\"" + shown + "\"" + (readOnly ? " (read-only)" : ""), input);
            if (!readOnly)
                item.Type = set;
        }

        private void PickerField(Picker picker)
        {
            var choices = picker.Items;
            var list = string.Join(" | ", choices.Take(15).Select((c, i) => (i + 1) + " " + c)) + (choices.Count > 15 ? " | ..." : "");
            var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < choices.Count ? choices[picker.SelectedIndex] : "";
            var item = Field(picker.Title, "\"" + selected + "\" (" + list + ")", picker);
            // Picking sets SelectedIndex directly, while on a phone a tap first opens a dialog
            // that lists the choices.
            item.Pick = choice =>
            {
                var index = Choose(choices, choice, c => c);
                if (index < 0)
                    return false;
                picker.SelectedIndex = index;
                return true;
            };
        }

        private void AutoComplete(RadAutoCompleteView auto)
        {
            var tokens = string.Join(", ", auto.Tokens.Select(auto.FormatItem));
            var item = Field(auto.Watermark, "\"" + auto.Text + "\"" + (tokens.Length > 0 ? " tokens: " + tokens : ""), auto);
            item.Type = v => auto.Text = v;
            item.Pick = choice =>
            {
                var choices = (auto.FilteredItems ?? auto.ItemsSource?.Cast<object>().ToList() ?? new List<object>()).ToList();
                var index = Choose(choices, choice, auto.SearchText);
                if (index < 0)
                    return false;
                auto.SelectSuggestion(choices[index]);
                return true;
            };
            if (auto.FilteredItems == null || !auto.ShowSuggestionView)
                return;
            var outer = indent;
            indent += "  ";
            foreach (var suggestion in auto.FilteredItems)
            {
                var chosen = suggestion;
                Add("(suggestion) " + auto.SearchText(chosen), auto.SearchText(chosen), () => auto.SelectSuggestion(chosen), auto);
            }
            if (auto.FilteredItems.Count == 0 && auto.NoResultsTemplate?.CreateContent() is View none)
                Walk(none);
            indent = outer;
        }

        /// <summary>The index of a choice given by number (1-based) or text (exact, else contained).</summary>
        public static int Choose<T>(IList<T> choices, string choice, Func<T, string> text)
        {
            if (int.TryParse(choice, out var number) && number >= 1 && number <= choices.Count)
                return number - 1;
            var texts = choices.Select(c => Clean(text(c))).ToList();
            var index = texts.FindIndex(t => string.Equals(t, choice, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : texts.FindIndex(t => t.IndexOf(choice, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static DateTime ParseDate(string text)
        {
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                ? date
                : DateTime.Parse(text, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Lists
        private void WalkList(ListView list)
        {
            if (list.Header is View header)
                Walk(header);
            ITemplatedItemsList<Cell> rows = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < rows.Count; g++)
                {
                    var group = rows.GetGroup(g);
                    Lines.Add(indent + "# " + Clean(CellText(group.HeaderContent) ?? list.GroupDisplayBinding?.ToString()));
                    for (var i = 0; i < group.Count; i++)
                        Row(list, g, i, group[i]);
                }
            }
            else
            {
                for (var i = 0; i < rows.Count; i++)
                    Row(list, -1, i, rows[i]);
            }
            if (list.Footer is View footer)
                Walk(footer);
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " | " + text.Detail;
                case ViewCell view:
                    return TextsOf(view.View);
                default:
                    return null;
            }
        }

        private void Row(ListView list, int group, int index, Cell cell)
        {
            // A row with buttons or boxes of its own shows them, to be acted on by themselves.
            // Where the list's selection is bound, the row itself is tapped too (beside its boxes).
            var actions = cell is ViewCell viewCell && HasActions(viewCell.View) ? viewCell.View : null;
            if (actions != null && !list.IsSet(ListView.SelectedItemProperty))
            {
                Walk(actions);
                return;
            }
            var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? "* " : "";
            var text = CellText(cell) ?? cell.BindingContext?.ToString();
            Add("> " + selected + text, text, () =>
            {
                if (group < 0)
                    list.NotifyRowTapped(index, cell);
                else
                    list.NotifyRowTapped(group, index, cell);
            }, list);
            WalkActions(actions);
        }

        /// <summary>Of a row tapped as a whole, only what is acted on by itself.</summary>
        private void WalkActions(Element element)
        {
            if (element == null || !HasActions(element))
                return;
            if (element.LogicalChildren.Any(HasActions))
            {
                foreach (var child in element.LogicalChildren)
                    WalkActions(child);
            }
            else
            {
                Walk(element);
            }
        }

        private static bool HasActions(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return false;
            if (element is Button || element is InputView || element is CheckBox || element is RadioButton || element is Picker
                || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                return true;
            return element.LogicalChildren.Any(HasActions);
        }

        private void WalkItems(ItemsView items)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var carousel = items as CarouselView;
            // Every item gets its own view from the template, with none recycled as a
            // CollectionView does. The view is kept for each ItemsView and item across screens, so
            // what it holds carries over from one command to the next.
            var views = ItemViews.GetOrCreateValue(items);
            for (var i = 0; i < source.Count; i++)
            {
                var data = source[i];
                if (!views.TryGetValue(data, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(data, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View;
                    if (view == null)
                        continue;
                    view.BindingContext = data;
                    view.Parent = items;
                    views[data] = view;
                }
                // A CarouselView lists all of its items here, each with its place, and marks the
                // one at Position as shown, where a phone shows the item at Position and swipes to
                // the others.
                if (carousel != null)
                    Lines.Add(indent + "-- " + (i + 1) + "/" + source.Count + (carousel.Position == i ? " (shown)" : "") + " --");
                if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    var text = TextsOf(view);
                    Add("> " + (Equals(selectable.SelectedItem, data) ? "* " : "") + text, text, () => selectable.SelectedItem = data, items);
                }
                else
                {
                    Walk(view);
                }
            }
        }
        #endregion
    }
}

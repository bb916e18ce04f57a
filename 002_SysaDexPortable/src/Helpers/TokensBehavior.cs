/*
 * Mirrors the chosen tokens of a Telerik autocomplete and a bound list, both ways. Edits in the
 * control replace the bound list with a copy, and a newly assigned list rewrites the control's
 * tokens. Edits made inside the bound list in place are not heard.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Keeps the tokens (chosen items) of an autocomplete and a bindable collection the same, both
    /// ways.
    /// </summary>
    public class TokensBehavior : Behavior<RadAutoCompleteView>
    {
        public static readonly BindableProperty TokensProperty = BindableProperty.Create(
            nameof(Tokens), typeof(IList), typeof(TokensBehavior), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((TokensBehavior)bindable).CopyToControl());

        private RadAutoCompleteView _Control;
        /// <summary>
        /// Set during either copy, so the events that copy triggers do not echo back.
        /// </summary>
        private bool _Copying;

        public IList Tokens
        {
            get => (IList)GetValue(TokensProperty);
            set => SetValue(TokensProperty, value);
        }

        protected override void OnAttachedTo(RadAutoCompleteView bindable)
        {
            base.OnAttachedTo(bindable);
            _Control = bindable;
            _Control.Tokens.CollectionChanged += Control_TokensChanged;
            // Pushes a list bound before attaching, which the property callback skipped while
            // _Control was null.
            CopyToControl();
        }

        protected override void OnDetachingFrom(RadAutoCompleteView bindable)
        {
            _Control.Tokens.CollectionChanged -= Control_TokensChanged;
            _Control = null;
            base.OnDetachingFrom(bindable);
        }

        private void Control_TokensChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_Copying)
                return;
            _Copying = true;
            // The new list fires the property callback, which returns at once because _Copying is
            // set.
            Tokens = new ObservableCollection<object>(_Control.Tokens);
            _Copying = false;
        }

        private void CopyToControl()
        {
            if (_Control == null || _Copying)
                return;
            _Copying = true;
            // Control_TokensChanged ignores each Clear and Add event through _Copying. A null
            // Tokens leaves the control empty.
            _Control.Tokens.Clear();
            foreach (var item in Tokens?.Cast<object>() ?? Enumerable.Empty<object>())
                _Control.Tokens.Add(item);
            _Copying = false;
        }
    }
}

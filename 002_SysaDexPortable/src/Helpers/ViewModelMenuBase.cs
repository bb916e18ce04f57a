using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Base of the view models of the pages reached from the menu: the item count line and the way
    /// back through the navigation stack.
    /// </summary>
    public class ViewModelMenuBase : ViewModelBase
    {
        private string _InfoMicro;
        private bool _BackEnabled = true;

        /// <summary>
        /// Raised after NavigateBack has left the current page.
        /// </summary>
        public event EventHandler BackNavigated;

        public string InfoMicro { get => _InfoMicro; set => SetProperty(ref _InfoMicro, value); }
        /// <summary>
        /// False while the page must not be left with the back button.
        /// </summary>
        public bool BackEnabled { get => _BackEnabled; set => SetProperty(ref _BackEnabled, value); }
        public bool ExistBack => NavHelper.ExistBack();

        public ICommand NavigateBack => new Command(() =>
        {
            NavHelper.Back();
            BackNavigated?.Invoke(this, EventArgs.Empty);
        });
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Base of every view model: change notification, the busy flag and the error shown in the
    /// page's error popup.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        private string _Title;
        private bool _IsBusy;
        private bool _IsError;
        private string _Error;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get => _Title; set => SetProperty(ref _Title, value); }
        public bool IsBusy { get => _IsBusy; set => SetProperty(ref _IsBusy, value); }
        /// <summary>
        /// Opens the error popup of the page.
        /// </summary>
        public bool IsError { get => _IsError; set => SetProperty(ref _IsError, value); }
        public string Error { get => _Error; set => SetProperty(ref _Error, value); }

        /// <summary>
        /// Closes the error popup.
        /// </summary>
        public ICommand ErrorClear => new Command(() => IsError = false);

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

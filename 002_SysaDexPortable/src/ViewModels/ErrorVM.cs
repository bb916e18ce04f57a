/*
 * Backs an error page with a fixed title and the given message, and its exit command drops the
 * current navigation and restarts the app at the initial view.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ErrorVM
    {
        public ICommand ExitCommand {
            get {
                return new Command(() => { App.Current.MainPage = new NavigationPage(new Views.InitialV()); });
            }
        }
        public string ErrorMessage { get; set; }

        public string Title { get; set; }

        public ErrorVM(string errMsg)
        {
            Title = "Ups!";
            ErrorMessage = errMsg;
        }
    }
}

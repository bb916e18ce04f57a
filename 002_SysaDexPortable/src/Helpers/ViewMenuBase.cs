using SysaDex.Portable.Models;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Base of the pages reached from the menu: the title of the view model, the button that opens
    /// the side menu (MainPage) and the back button handled by the view model.
    /// </summary>
    public class ViewMenuBase : ContentPage
    {
        public ViewMenuBase()
        {
            this.SetBinding(TitleProperty, nameof(ViewModelBase.Title));
            // Pages shown before logging in have no menu yet.
            if (SessionMobile.Current.Menu != null)
            {
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = MyResourcesX.Resources.OPCIONES_382,
                    IconImageSource = new FontImageSource { Glyph = IconF.M_Lateral },
                    Command = new Command(() => NavHelper.NavigateTo(new MainPage()))
                });
            }
        }

        /// <summary>
        /// Back goes through the view model, so it hears of it (BackNavigated); while the view
        /// model disables back, the page stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelMenuBase vm && vm.ExistBack)
            {
                if (vm.BackEnabled)
                    vm.NavigateBack.Execute(null);
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}

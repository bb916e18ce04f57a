/*
 * Sets only the page title; the view model has no other state or commands.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Views;
using Xamarin.Forms;

namespace SysaDex.Portable.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class CreateVideoConferenceVM : Helpers.ViewModelMenuBase
    {
        public CreateVideoConferenceVM()
        {
            Title = MyResourcesX.Resources.CREAR_VIDEOCONFERENCIA_391;
        }
    }
}

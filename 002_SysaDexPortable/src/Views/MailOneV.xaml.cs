/*
 * Each time the page appears, it initializes the media plugin and then asks for storage permission
 * unless it is already granted.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.ViewModels;
using System;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailOneV : ViewMenuBase
    {
        public MailOneV()
        {
            InitializeComponent();
            // The handler is attached to Appearing, so it runs on every appearance, and a
            // permission the user denied is asked for again next time.
            this.Appearing += async (object sender, EventArgs args) =>
            {
                await Plugin.Media.CrossMedia.Current.Initialize();

                // Denied, Unknown or any other status that is not Granted leads to a request.
                if (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync<Plugin.Permissions.StoragePermission>() != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.StoragePermission>();
                }
            };
        }
    }
}

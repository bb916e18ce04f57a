/*
 * Builds a full-screen page without a navigation bar whose photo button takes a camera picture and
 * shows it. The click handler first makes sure storage permission is granted, asking for it if
 * needed. It then saves the shot under a name built from the NroDoc text and puts the file path in
 * FotoPathLocal. It also shows the image in foto.
 */
using Plugin.Media;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewUserV : ContentPage
    {
		public NewUserV()
		{
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
			On<iOS>().SetUseSafeArea(true);
			InitializeComponent();
			btnFoto.Clicked += async (sender, args) =>
			{
				await CrossMedia.Current.Initialize();
				// The storage status is checked first so the user is asked only when permission
				// isn't already granted.
				var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync<Plugin.Permissions.StoragePermission>();
				if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
				{
					status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.StoragePermission>();
				}                
				Plugin.Media.Abstractions.MediaFile file;
				// A missing camera or a refused storage request both lead to the alert below.
				if (CrossMedia.Current.IsCameraAvailable && status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
				{
					// The file name embeds the NroDoc text, so each document number gets its own
					// file under my_images.
					file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
					{
						Directory = "my_images",
						Name = "APPmifoto" + NroDoc.Text + ".jpg"
				});
					// A null result leaves the path label and image unchanged.
					if (file == null)
						return;
					FotoPathLocal.Text = file.Path;
					// The photo is copied to memory, as the image reads its stream after the file is
					// disposed below.
					var photo = new System.IO.MemoryStream();
					using (var source = file.GetStream())
						source.CopyTo(photo);
					foto.Source = ImageSource.FromStream(() =>
					{
						// Each call of the delegate returns a new stream over a copy of the
						// buffered bytes.
						return new System.IO.MemoryStream(photo.ToArray());
					});
					file.Dispose();
				}
				else
				{
					await DisplayAlert(MyResourcesX.Resources.APP_PERMISOS_DENEGADOS, MyResourcesX.Resources.APP_NO_ES_POSIBLE_TOMAR_FOTOS, "OK");
				}
			};
        }
	}
}

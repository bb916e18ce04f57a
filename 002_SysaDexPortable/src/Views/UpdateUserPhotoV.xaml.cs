/*
 * Lets the user take a photo with the device camera and shows it on the page. Each click of the
 * photo button initializes the media plugin, then checks storage permission and asks for it if
 * needed. It saves the capture under a name built from the NroDoc text, puts the file path into
 * FotoPathLocal and shows the image in foto. Without a camera or granted permission, an alert from
 * the localized resources appears instead.
 */
using System;
using System.IO;
using SysaDex.Portable.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Device;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserPhotoV : ViewMenuBase
    {
        public UpdateUserPhotoV()
        {
            InitializeComponent();

            btnFoto.Clicked += async (object sender, EventArgs args) =>
            {
                await Plugin.Media.CrossMedia.Current.Initialize();

                var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync<Plugin.Permissions.StoragePermission>();

                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    // The request's answer replaces status, so the camera check below sees what
                    // the user chose.
                    status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.StoragePermission>();

                }

                if (Plugin.Media.CrossMedia.Current.IsCameraAvailable && status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "my_images",
                        Name = "APPmifoto" + NroDoc.Text + ".jpg"
                    });

                    // A null result leaves the page unchanged.
                    if (file == null)
                        return;

                    FotoPathLocal.Text = file.Path;

                    byte[] photoBytes;
                    // Copying to a byte array keeps the image usable after file is disposed below.
                    using (var source = file.GetStream())
                    using (var memory = new MemoryStream())
                    {
                        source.CopyTo(memory);
                        photoBytes = memory.ToArray();
                    }

                    foto.Source = ImageSource.FromStream(() =>
                    {
                        // Each call of the factory gets its own stream over the same bytes.
                        var stream = new MemoryStream(photoBytes);
                        return stream;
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

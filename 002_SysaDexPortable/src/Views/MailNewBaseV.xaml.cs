/*
 * Code-behind for a page that lets the user pick a file and fill the autocomplete control
 * autoCompleteViewPara. Each time the page appears, it initializes the media plugin and asks for
 * storage permission unless it is already granted. Both pick buttons go through one helper: one
 * passes no options and the other limits the picker to images. The helper shows the chosen file's
 * name and path in two labels.
 */
using MyResourcesX;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input.AutoComplete;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace SysaDex.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailNewBaseV : Helpers.ViewMenuBase
    {
        public MailNewBaseV()
        {
            InitializeComponent();

            // This handler runs on every appearance, not only the first, so a user who denied
            // storage permission is asked again each time the page is shown.
            Appearing += async (sender, args) =>
            {
                await CrossMedia.Current.Initialize();
                if (await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>() != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                }
            };
        }

        private void AutoCompletePara_SuggestionItemSelected(object sender, SuggestionItemSelectedEventArgs e)
        {
            autoCompleteViewPara.Tokens.Remove(e.DataItem);
        }

        private void AutoCompletePara_Focused(object sender, FocusEventArgs e)
        {
            autoCompleteViewPara.ShowSuggestions();
        }

        private async void PickFile_Clicked(object sender, EventArgs args)
        {
            // Passing null options means the picker uses no custom title and no file-type filter.
            await PickAndShow(null);
        }

        private async void PickImage_Clicked(object sender, EventArgs args)
        {
            var options = new PickOptions
            {
                PickerTitle = MyResourcesX.Resources.ARCHIVO_ADJUNTO_138,
                FileTypes = FilePickerFileType.Images
            };

            await PickAndShow(options);
        }

        /// <summary>
        /// Returns the picked file, or null if the user cancels or picking throws; both button
        /// handlers discard this return value.
        /// </summary>
        private async Task<FileResult> PickAndShow(PickOptions options)
        {
            try
            {
                var result = await FilePicker.PickAsync(options);

                // A cancelled pick gives null, which leaves the labels showing the previous
                // selection.
                if (result != null)
                {
                    FileNameLabel.Text = result.FileName;
                    FilePathLabel.Text = result.FullPath;
                }

                return result;
            }
            catch (Exception ex)
            {
                // On failure, the full exception text goes into the name label and the path label
                // is cleared.
                FileNameLabel.Text = ex.ToString();
                FilePathLabel.Text = string.Empty;
            }

            return null;
        }

        private void AutoCompleteViewPara_FilteredItemsChanged(object sender, Telerik.XamarinForms.Input.AutoComplete.FilteredItemsChangedEventArgs e)
        {
        }
    }
}

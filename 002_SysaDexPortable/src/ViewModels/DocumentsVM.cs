/*
 * Loads the document list for the current session from the data manager and reloads it whenever
 * the session reports a change of active classroom. Picking a document turns its stored path into
 * a web address. A PDF is shown in an in-app viewer bound to this object, and anything else is
 * handed to the system browser. The selection is cleared straight away so the same item can be
 * picked again.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class DocumentsVM : ViewModelMenuBase
    {
        private List<DocumentosResult> _Documents;
        public DocumentosResult _SelectedDocument;


        private string _UrlSource;
        public List<DocumentosResult> Documents
        {
            get { return _Documents; }
            set
            {
                // Besides storing the list, the setter refreshes InfoMicro with the item count: a
                // list of 12 formats 12 into the default template, and a null list empties it.
                SetProperty(ref _Documents, value);
                if (_Documents != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Documents.Count());
                else
                    InfoMicro = "";
            }
        }
        public DocumentosResult SelectedDocument
        {
            get { return this._SelectedDocument; }
            set
            {
                SetProperty(ref _SelectedDocument, value);
                if (_SelectedDocument != null)
                {
                    var path = "";
                    // The documents-folder prefix is swapped for the service base address and
                    // backslashes become slashes, so a stored file path becomes a URL.
                    path = SelectedDocument.Path.Replace(Constants.DocsFolder, Constants.BaseAddressService);
                    // Resetting re-enters this setter with null, which skips this block, while the
                    // local path keeps the rest of the work going.
                    SelectedDocument = null;
                    path = path.Replace(@"\", @"/");
                    UrlSource = path;
                    // Only the last three characters are compared, in lower case, so both "x.pdf"
                    // and "x.PDF" go to the viewer.
                    if (path.Substring(path.Length - 3, 3).ToLower() == "pdf")
                    {
                        NavHelper.NavigateTo(new PdfV(path) { BindingContext = this });
                    }
                    else
                    {
                        Browser.OpenAsync(path);
                    }
                }
            }
        }
        public string UrlSource { get => _UrlSource; set => SetProperty(ref _UrlSource, value); }

        public DocumentsVM()
        {
            Title = MyResourcesX.Resources.DOCUMENTOS_071;
            SessionMobile.Current.PropertyChanged += VM_AulaChange;
            LoadInfo();
        }

        private void VM_AulaChange(object sender, PropertyChangedEventArgs e)
        {
            // The name is lowercased before the match, so a change to NombreAulaActiva triggers a
            // reload whatever its casing.
            if (e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                LoadInfo();
            }
        }

        private void LoadInfo()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetDocuments();
            });
        }

        private async Task GetDocuments()
        {
            IsBusy = true;
            var request = new DocumentsAPIRequest();
            SessionMobile.Current.SetBasicRequest(request);
            var docsResponse = await AppDataManager.GetDocuments(request);
            if (docsResponse.ErrorType == ErrorType.SinError)
            {
                // On failure the previous list is kept and the error is surfaced through IsError
                // and Error.
                Documents = docsResponse.Documents;
            }
            else
            {
                IsError = true;
                this.Error = ErrorHandler.Create(docsResponse.ErrorType, docsResponse.Error, docsResponse.ErrorContent);
            }
            IsBusy = false;
        }
    }
}

/*
 * Fetches the tools available to the current session and opens the chosen tool's URL in the system
 * browser. The constructor queues the first load on the main thread. The list setter keeps
 * InfoMicro in step with the number of tools, and selection drives the browser launch.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ToolsVM : ViewModelMenuBase
    {
        private List<HerramientasResult> _Tools;
        public List<HerramientasResult> Tools
        {
            get { return _Tools; }
            set {
                SetProperty(ref _Tools, value);
                if (_Tools != null)
                {
                    // The count is formatted with the shared Constants template; a null list
                    // clears the text.
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Tools.Count());
                }
                else
                {
                    InfoMicro = "";
                }
            }
        }

        private HerramientasResult _SelectedTool;
        public HerramientasResult SelectedTool
        {
            get { return _SelectedTool; }
            set
            {
                SetProperty(ref _SelectedTool, value);
                if (_SelectedTool != null)
                {
                    // The browser call is started without awaiting it, and the selection stays set
                    // after opening.
                    Xamarin.Essentials.Browser.OpenAsync(SelectedTool.URL);
                }
            }
        }

        public ToolsVM()
        {
            Title = MyResourcesX.Resources.HERRAMIENTAS_309;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await GetTools();
            });
        }

        private async Task GetTools()
        {
            IsBusy = true;

            var req = new DocumentsAPIRequest();
            SessionMobile.Current.SetBasicRequest(req);
            var resp = await AppDataManager.GetTools(req);

            // ErrorType 0 means success; otherwise Tools keeps its previous value and only the
            // error is surfaced.
            if (resp.ErrorType == 0)
            {
                Tools = resp.Tools;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
            }

            IsBusy = false;
        }
    }
}

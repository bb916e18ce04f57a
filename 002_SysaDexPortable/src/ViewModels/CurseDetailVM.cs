/*
 * Loads the current course's details for a detail page. The constructor queues the load on the
 * main thread, so Nombre and HtmlSource are empty until the server responds.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaDex.Portable.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class CurseDetailVM : ViewModelMenuBase
    {
        private string _Nombre;
        private HtmlWebViewSource _HtmlSource;
        public string Nombre { get { return _Nombre; } set { SetProperty(ref _Nombre, value); } }
        public HtmlWebViewSource HtmlSource { get { return _HtmlSource; } set { SetProperty(ref _HtmlSource, value); } }


        public CurseDetailVM()
        {
            Title = MyResourcesX.Resources.DETALLE_DE_LA_MATERIA_067;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadCurseDetail();
            });
        }

        /// <summary>
        /// Sends a request that carries only the session's basic fields. On success, the
        /// description is wrapped as HTML for a web view and the name is stored. On error, IsError
        /// and Error are set and both values stay empty.
        /// </summary>
        private async Task LoadCurseDetail()
        {
            IsBusy = true;
            var request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);
            var response = await AppDataManager.GetCurseDetail(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                HtmlSource = new HtmlWebViewSource() { Html = response.Descripcion };
                Nombre = response.Nombre;
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
            IsBusy = false;
        }
    }
}

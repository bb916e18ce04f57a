/*
 * Ends the user's session. The command sends a logged request to the data manager's close call and
 * then replaces the navigation stack with the initial view. IngresoRapido reads and writes the
 * flag stored on the shared session.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class CloseVM : ViewModelMenuBase
    {
        #region Properties
        public bool IngresoRapido
        {
            get => SessionMobile.Current.IngresoRapido;
            set => SessionMobile.Current.IngresoRapido = value;
        }
        #endregion

        #region Commands
        public ICommand CloseSessionCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    // API REQUEST
                    var cs = new APIRequestsLogged();
                    // SETEA REQUEST BASICO
                    SessionMobile.Current.SetBasicRequest(cs);
                    // The response is not inspected, so navigation to the initial view happens
                    // whatever the close call returns.
                    var res = await AppDataManager.CloseSession(cs);
                    NavHelper.NavigateClearTo(new InitialV());
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Constructors
        public CloseVM()
        {
            Title = MyResourcesX.Resources.CERRAR_SESION_416;
        }
        #endregion
    }
}

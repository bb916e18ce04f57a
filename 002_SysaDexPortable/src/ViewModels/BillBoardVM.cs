/*
 * Loads the bulletin-board list for the current session through AppDataManager and exposes it for
 * binding, along with a count text in InfoMicro. A load runs at construction and again when the
 * session raises a change for the active classroom name. Selecting an item pushes a detail view
 * that binds to this same view model, and navigating back clears the selection. A failed request
 * sets IsError and Error and leaves the previous list in place.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using SysaDex.Portable.Helpers;
using SysaDex.Portable.DataManagers;
using System.Windows.Input;

namespace SysaDex.Portable.ViewModels
{
	[Xamarin.Forms.Internals.Preserve (AllMembers = true)]
	public class BillBoardVM : ViewModelMenuBase
	{
		public BillBoardVM ()
		{
			Title = MyResourcesX.Resources.CARTELERA_068;
			SessionMobile.Current.PropertyChanged += VM_AulaChange;
			this.BackNavigated += BackNavigatedReceive;

			// A constructor cannot await, so the first load is queued on the main thread.
			Device.BeginInvokeOnMainThread (async () => await LoadBillBoard ());
		}



//-----------------------------------PROPIEDADES------------------------------------
		private System.Collections.Generic.List<Portable.Models.ForoResult> _Cartelera;
		public System.Collections.Generic.List<Portable.Models.ForoResult> Cartelera {
			get {
				return _Cartelera;
			}
			set {
				SetProperty<System.Collections.Generic.List<Portable.Models.ForoResult>> (ref _Cartelera, value);
				// The item count fills Constants.K_INFO_MICRO_DEFAULT; for example, 5 items pass 5
				// as the format argument, and a null list gives an empty string.
				if (_Cartelera != null) {
					InfoMicro = string.Format (Constants.K_INFO_MICRO_DEFAULT, _Cartelera.Count ());
				} else {
					InfoMicro = "";
				}
			}
		}

		private Portable.Models.ForoResult _SelectedNoticia;
		public Portable.Models.ForoResult SelectedNoticia {
			get {
				return _SelectedNoticia;
			}
			set {
				IsBusy = true;
				SetProperty<Portable.Models.ForoResult> (ref _SelectedNoticia, value);
				// A null selection skips navigation, which is what the back handler relies on.
				if (_SelectedNoticia != null) {
					Portable.Views.BillBoardDetailV vista = new Portable.Views.BillBoardDetailV ();
					InfoMicro = "";
					vista.BindingContext = this;
					NavHelper.NavigateTo (vista);

					OnPropertyChanged ("ExistBack");
				}
				IsBusy = false;
			}
		}

		/// <summary>
		/// A new Command is built on each read and delegates to NavigateBack.
		/// </summary>
		public ICommand VolverALista => new Command (() => NavigateBack.Execute (null));




//--------------------------------METODOS----------------------------------

		private void VM_AulaChange (object sender, PropertyChangedEventArgs e)
		{
			// Lowercasing the property name makes the match case-insensitive.
			if (e.PropertyName.ToLower () == "nombreaulaactiva") {
				Device.BeginInvokeOnMainThread (async () => await LoadBillBoard ());
			}
		}

		private void BackNavigatedReceive (object sender, EventArgs e)
		{
			SelectedNoticia = null;
			OnPropertyChanged ("ExistBack");
		}


		private async Task LoadBillBoard ()
		{
			IsBusy = true;
			Portable.Models.APIRequestsLogged peticion = new Portable.Models.APIRequestsLogged ();
			SessionMobile.Current.SetBasicRequest (peticion);
			Portable.Models.BillBoardAPIResponse respuesta = await AppDataManager.GetBillBoard (peticion);

			// Only SinError replaces Cartelera; any other type builds Error from the type, message
			// and content.
			if (respuesta.ErrorType == Portable.Models.ErrorType.SinError) {
				Cartelera = respuesta.Noticias;
			} else {
				IsError = true;
				Error = ErrorHandler.Create (respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
			}

			IsBusy = false;
		}
	}
}

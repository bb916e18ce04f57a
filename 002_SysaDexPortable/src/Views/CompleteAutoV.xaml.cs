/*
 * Exam answer screen: checking a radio button passes that answer's question and answer ids to the
 * bound CompleteAutoVM's Refresh, and the hardware back button asks for confirmation before
 * navigating back.
 */
using System;
using SysaDex.Portable;
using SysaDex.Portable.ViewModels;
using SysaDex.Portable.Models;
using SysaDex.Portable.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaDex.Portable.Views;

namespace SysaDex.Portable.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompleteAutoV : ViewMenuBase
    {
		public CompleteAutoV()
		{
			InitializeComponent();
		}
        private void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Only buttons bound to an EXAMENRESPUESTA are handled; any other binding context
            // casts to null and is ignored.
            var rb = (sender as RadioButton).BindingContext as EXAMENRESPUESTA;
            if (rb != null)
            {
                // Unchecking also raises this event, so only the newly selected answer reaches
                // Refresh.
                if (rb.IsSelected)
                {
                    var vm = this.BindingContext as CompleteAutoVM;
                    if (rb.IsSelected)
                    {
                        vm.Refresh(rb.idexamenpregunta, rb.idexamenrespuesta);
                    }
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // The dialog is awaited later on the main thread because this override must return at
            // once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var isLogout = await DisplayAlert(MyResourcesX.Resources.IMPORTANTE_106, MyResourcesX.Resources.APP_AVISO_SALIR_CON_0, "Yes", "No");
                if (isLogout)
                {
                    await NavHelper.BackAsync();
                }
            });
            // Returning true cancels the default back navigation, so the page closes only through
            // NavHelper.BackAsync after the user answers yes.
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Input;

using SysaDex.Portable.Views;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    /// <summary>
    /// Usada en Todas Las Vistas
    /// </summary>
    public class ViewBase : ContentPage
    {
        /// <summary>
        /// Contructor Base
        /// </summary>
        public ViewBase()
        {
            // Language is set before the page builds its title view and buttons.
            Cult.CultUtil.SetLanguage();
            try
            {
                // Hands this page's right-side buttons to the shell; any exception here is
                // swallowed so the page is still built.
                AppShell.RightButtonsF = RightButtons;
            }
            catch
            {}
            // The title view's items bind to "LeftButtons" on the page's binding context, so that
            // context must expose that property.
            IconView ic = new IconView();
            ic.SetBinding(IconView.ItemsSourceProperty, new Binding("LeftButtons"));
            Shell.SetTitleView(this, ic);
        }
        
        /// <summary>
        /// Lista de los botones a la der
        /// </summary>
        public static readonly BindableProperty RightButtonsProperty = BindableProperty.Create(
            nameof(RightButtons),
            typeof(IList<ToolbarItem>),
            typeof(ViewBase),
            new List<ToolbarItem> { });
        /// <summary>
        /// Lista de los botones a la der
        /// </summary>
        public AppShell.Buts RightButtons
        {
            get => (AppShell.Buts)GetValue(RightButtonsProperty);
            set => SetValue(RightButtonsProperty, value);
        }

        /// <summary>
        /// Click de una opcion del menu
        /// </summary>
        /// <param name="idx">Indice Sel</param>
        protected void Menu(int idx)
        {
            // Only index 0 has an action; every other index does nothing.
            if (idx == 0)
            {
                Seleccion();
            }
        }

        /// <summary>
        /// Metodo Abre Seleccion Curso
        /// </summary>
        public async void Seleccion()
        {
            // No navigation happens when this page is already the selection page. The "///" prefix
            // makes the Shell route absolute.
            if (!(this is SeleccionV))
            { 
                await AppShell.Current.GoToAsync($"///{Rutas.SeleccionR}");
            }
        }

        /// <summary>
        /// Evento Lanzado al Salir la pantalla
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops the shell's reference so it no longer holds the buttons of a page that is off
            // screen.
            AppShell.RightButtonsF = null;
        }

    }

    /// <summary>
    /// Clase para implementar Comandos 
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        /// <summary>
        /// Implementacion del evento
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Notifica que cambio la posibilidad de ejecutar el comando
        /// </summary>
        public void ChangeCanExecute()
        {
            // Copied to a local so a handler removed between the check and the call cannot lead to
            // a null call.
            EventHandler handler = this.CanExecuteChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
            
        }
        /// <summary>
        /// Evalua si el comando se puede ejecutar
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>Resultado</returns>
        public abstract bool CanExecute(object parameter);
        /// <summary>
        /// Ejecuta el comando
        /// </summary>
        /// <param name="parameter"></param>
        public abstract void Execute(object parameter);
    }
}

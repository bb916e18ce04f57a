using System;
using System.Windows.Input;

namespace SysaDex.Portable.Helpers
{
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

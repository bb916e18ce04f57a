using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace SysaDex.Portable.Models
{
    /// <summary>
    /// One grade in the list whose state (pending, rejected, confirmed) is changed.
    /// </summary>
    public class NotasCambioEstadoViewModel : CalificacionesBase, INotasParaCambioEstado, INotifyPropertyChanged
    {
        bool selected;

        public int IdAlumnoAula { get; set; }
        public string Aula { get; set; }
        public string Alumno { get; set; }

        /// <summary>
        /// Checked in the list; set from code too, so it raises PropertyChanged.
        /// </summary>
        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// The number of Nota with one decimal, e.g. "8 Aprobado" gives "8.0"; the first word of
        /// Nota when that is not a number.
        /// </summary>
        public string Nota1Dec
        {
            get
            {
                double nota;
                if (double.TryParse(NotaSola, NumberStyles.Float, CultureInfo.InvariantCulture, out nota))
                {
                    return nota.ToString("0.0", CultureInfo.InvariantCulture);
                }
                return NotaSola;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void onPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

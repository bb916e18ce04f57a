/*
 * Holds one answer option of an exam question, pairing its stored fields with a selection flag
 * that notifies listeners. Answers to the same question share a group key derived from the
 * question id.
 */
namespace SysaDex.Portable.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class EXAMENRESPUESTA : INotifyPropertyChanged
    {
        bool isSelected;

        public EXAMENRESPUESTA()
        {
            // Starts the collection empty so a new instance never exposes it as null.
            this.RTAEXAMENALUMNO = new HashSet<RTAEXAMENALUMNO>();
        }

        public int idexamenrespuesta { get; set; }
        public Nullable<bool> correcta { get; set; }
        public string nombre { get; set; }
        public int idexamenpregunta { get; set; }

        public virtual EXAMENPREGUNTA EXAMENPREGUNTA { get; set; }
        public virtual ICollection<RTAEXAMENALUMNO> RTAEXAMENALUMNO { get; set; }


        public string Group
        {
            // For example, idexamenpregunta 7 yields "g_7", so every answer of question 7 shares
            // one group name.
            get => $"g_{idexamenpregunta}";
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                // CallerMemberName supplies "IsSelected", and the event fires on every set, even
                // when the value is unchanged.
                onPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void onPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Holds one calendar event. Start and End are non-nullable and read DateTime.MinValue when unset,
 * while FechaCalendario may be null. Time zones and recurrence rules stay raw strings, and
 * Habilitada is an int, not a bool.
 */
using SysaDex.Portable.Helpers;
using System;
using Xamarin.Forms;

namespace SysaDex.Portable.Models
{
    public class SchedulerViewModel
    {
        public SchedulerViewModel()
        {

        }

        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsAllDay { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string StartTimezone { get; set; }
        public string EndTimezone { get; set; }
        public string RecurrenceRule { get; set; }
        public string RecurrenceException { get; set; }

        public int IdEvento { get; set; }
        public DateTime? FechaCalendario { get; set; }
        public string Modulo { get; set; }
        public string Clase { get; set; }
        public string Modalidad { get; set; }
        public int Habilitada { get; set; }
    }
}

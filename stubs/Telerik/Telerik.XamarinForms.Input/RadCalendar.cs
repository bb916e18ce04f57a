// Stand-in for Telerik UI for Xamarin's RadCalendar and Appointment (Telerik.XamarinForms.Input): a month
// calendar with appointments and a selected date.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadCalendar : View
    {
        public static readonly BindableProperty AppointmentsSourceProperty =
            BindableProperty.Create(nameof(AppointmentsSource), typeof(IEnumerable), typeof(RadCalendar), null);
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RadCalendar), null, BindingMode.TwoWay, coerceValue: KeepInRange);
        public static readonly BindableProperty MinDateProperty =
            BindableProperty.Create(nameof(MinDate), typeof(DateTime), typeof(RadCalendar), DateTime.MinValue);
        public static readonly BindableProperty MaxDateProperty =
            BindableProperty.Create(nameof(MaxDate), typeof(DateTime), typeof(RadCalendar), DateTime.MaxValue);
        public static readonly BindableProperty DisplayDateProperty =
            BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(RadCalendar), DateTime.Today, BindingMode.TwoWay);

        public IEnumerable AppointmentsSource
        {
            get => (IEnumerable)GetValue(AppointmentsSourceProperty);
            set => SetValue(AppointmentsSourceProperty, value);
        }

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public DateTime MinDate
        {
            get => (DateTime)GetValue(MinDateProperty);
            set => SetValue(MinDateProperty, value);
        }

        public DateTime MaxDate
        {
            get => (DateTime)GetValue(MaxDateProperty);
            set => SetValue(MaxDateProperty, value);
        }

        public DateTime DisplayDate
        {
            get => (DateTime)GetValue(DisplayDateProperty);
            set => SetValue(DisplayDateProperty, value);
        }

        /// <summary>
        /// Days outside MinDate..MaxDate cannot be selected: the selection stays as it was.
        /// </summary>
        static object KeepInRange(BindableObject bindable, object value)
        {
            var calendar = (RadCalendar)bindable;
            return value is DateTime date && (date.Date < calendar.MinDate.Date || date.Date > calendar.MaxDate.Date) ? calendar.SelectedDate : value;
        }

        /// <summary>
        /// The appointments that take place on the given day, by start time.
        /// </summary>
        public IEnumerable<Appointment> GetAppointmentsForDate(DateTime date)
        {
            var day = date.Date;
            return (AppointmentsSource?.OfType<Appointment>() ?? Enumerable.Empty<Appointment>())
                .Where(a => a.StartDate.Date <= day && a.EndDate.Date >= day)
                .OrderBy(a => a.StartDate);
        }
    }

    public class Appointment
    {
        public string Title { get; set; }
        public string Detail { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Color Color { get; set; }
        public bool IsAllDay { get; set; }
    }
}

/*
 * Loads the user's scheduler events, turns them into calendar appointments, and sets the
 * calendar's selectable range and the date it opens on. GetScheduler runs once after construction.
 * It runs again on the main thread whenever the shared session reports a change to its active
 * classroom name. The Appointments setter keeps the InfoMicro count text in step with the list,
 * and IsBusy brackets each load.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class CalendarVM : ViewModelMenuBase
    {
        #region Attributes
        private List<Appointment> _Appointments;
        private DateTime _SelectedFecha;
        private DateTime _FechaMin;
        private DateTime _FechaMax;
        private DateTime _DisplayFecha;
        #endregion

        #region Properties
        public List<Appointment> Appointments
        {
            get => _Appointments;
            // A new list also refreshes InfoMicro with its count through the K_INFO_MICRO_DEFAULT
            // format, and a null list clears that text.
            set
            {
                SetProperty(ref _Appointments, value);
                if (_Appointments != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Appointments.Count());
                else
                    InfoMicro = "";
            }
        }

        public DateTime SelectedFecha
        {
            get => _SelectedFecha;
            set => SetProperty(ref _SelectedFecha, value);
        }
        public DateTime FechaMin
        {
            get => _FechaMin;
            set => SetProperty(ref _FechaMin, value);
        }
        public DateTime FechaMax
        {
            get => _FechaMax;
            set => SetProperty(ref _FechaMax, value);
        }
        public DateTime DisplayFecha
        {
            get => _DisplayFecha;
            set => SetProperty(ref _DisplayFecha, value);
        }
        #endregion

        #region Constructors
        public CalendarVM()
        {
            Title = "Calendario";

            // The calendar range stays fully open until the first load narrows it.
            FechaMax = DateTime.MaxValue;
            FechaMin = DateTime.MinValue;
            // This receives every property change on the shared session, and VM_AulaChange keeps
            // only the active classroom name.
            SessionMobile.Current.PropertyChanged += VM_AulaChange;

            // A constructor cannot await, so the first load is queued on the main thread and runs
            // after construction returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetScheduler();
            });
        }
        #endregion

        #region Methods
        private void VM_AulaChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is lowered before the comparison, so a change in letter case still triggers
            // the reload.
            if (e.PropertyName.ToLower() == "nombreaulaactiva")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Clears the old count text before the reload sets a new one.
                    InfoMicro = "";
                    await GetScheduler();
                });
            }
        }
        private async Task GetScheduler()
        {
            IsBusy = true;
            var calendar = new SchedulerAPIRequest();
            // Fills the request's shared session fields before the call.
            SessionMobile.Current.SetBasicRequest(calendar);

            SchedulerAPIResponse cal = await AppDataManager.GetScheduler(calendar);
            if (cal.ErrorType == ErrorType.SinError)
            {
                var li = new List<Appointment>();
                // A null event list is treated as empty, which gives no appointments but still
                // moves the display date.
                foreach (var e in cal.Events ?? new List<SchedulerViewModel>())
                {
                    // A time of exactly 00:00:00 is shifted to 08:00:00 on the same day, and any
                    // other time is kept. Milliseconds are not checked.
                    DateTime end = (e.End.Hour == 0 && e.End.Minute == 0 && e.End.Second == 0) ? e.End.AddHours(8) : e.End;
                    DateTime start = (e.Start.Hour == 0 && e.Start.Minute == 0 && e.Start.Second == 0) ? e.Start.AddHours(8) : e.Start;
                    li.Add(new Appointment
                    {
                        Title = e.Title,
                        Detail = e.Description,
                        EndDate = end,
                        StartDate = start,
                        Color = System.Drawing.Color.Tomato
                    });
                }

                // Assigned through the property so that the count text and the bindings update.
                Appointments = li;

                DateTime fechaInicial = cal.FechaInicial;
                if (cal.Events != null && cal.Events.Count() > 0)
                {
                    // FechaCalendario is nullable, so Max and Min skip nulls and return null when
                    // no event has a date.
                    DateTime? FechaMaxima = cal.Events.Max(e => e.FechaCalendario);
                    _FechaMin = cal.Events.Min(e => e.FechaCalendario).GetValueOrDefault(DateTime.MinValue);
                    // The range runs one week past the last event, e.g. a last event on the 10th
                    // gives a maximum of the 17th; without any dated event it stays open.
                    _FechaMax = FechaMaxima?.AddDays(7) ?? DateTime.MaxValue;

                    if (_FechaMax < _FechaMin)
                        _FechaMax = _FechaMin.AddDays(7);
                    // Both fields were written directly, bypassing SetProperty, so the bindings
                    // are notified here, after the inverted-range check has had its say.
                    OnPropertyChanged("FechaMin");
                    OnPropertyChanged("FechaMax");

                    // When the server's initial date lies after the last event, the calendar opens
                    // on that event instead. For example, an initial date on the 20th with a last
                    // event on the 10th opens on the 10th. A null maximum compares false and
                    // leaves the initial date unchanged.
                    if (FechaMaxima < fechaInicial)
                        fechaInicial = FechaMaxima.GetValueOrDefault(DateTime.MinValue);
                }

                // Display and selection move together to the same date.
                DisplayFecha = fechaInicial;
                SelectedFecha = fechaInicial;
            }
            else
            {
                // On error, the previous appointments and range stay as they were.
                IsError = true;
                Error = ErrorHandler.Create(cal.ErrorType, cal.Error, cal.ErrorContent);
            }
            IsBusy = false;
        }
        #endregion
    }
}

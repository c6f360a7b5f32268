// Stands for the DateControls of Kevin Moore's WPF samples: a month calendar, here WPF's own
// Calendar with the members the program calls. Days made unselectable become blackout dates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Samples.KMoore.WPFSamples.DateControls
{
    public class CalendarDate
    {
        private readonly MonthCalendar owner;

        internal CalendarDate(MonthCalendar owner, DateTime date)
        {
            this.owner = owner;
            Date = date;
        }

        public DateTime Date { get; private set; }

        /// <summary>
        /// A selected day stays selectable, since a blackout may not cover a selection.
        /// </summary>
        public bool IsSelectable
        {
            get { return !owner.BlackoutDates.Contains(Date); }
            set
            {
                if (value)
                {
                    foreach (CalendarDateRange r in owner.BlackoutDates.Where(r => r.Start <= Date && Date <= r.End).ToList())
                        owner.BlackoutDates.Remove(r);
                }
                else if (IsSelectable && !owner.SelectedDates.Contains(Date))
                    owner.BlackoutDates.Add(new CalendarDateRange(Date));
            }
        }
    }

    public class MonthCalendarItem : ContentControl
    {
    }

    public class DateSelectionChangedEventArgs : RoutedEventArgs
    {
        public IList AddedDates { get; set; }
    }

    public delegate void DateSelectionChangedEventHandler(object sender, DateSelectionChangedEventArgs e);

    public class MonthCalendar : Calendar
    {
        public event DateSelectionChangedEventHandler DateSelectionChanged;
        public event RoutedEventHandler VisibleMonthChanged;

        /// <summary>
        /// The 42 days of the month grid: the displayed month with the days before and after it.
        /// </summary>
        public IEnumerable<CalendarDate> VisibleDays
        {
            get
            {
                DateTime first = FirstVisibleDay();
                for (int i = 0; i < 42; i++)
                    yield return new CalendarDate(this, first.AddDays(i));
            }
        }

        /// <summary>
        /// Null for a day outside the grid.
        /// </summary>
        public MonthCalendarItem GetContainerFromDate(DateTime date)
        {
            int day = (int)(date.Date - FirstVisibleDay()).TotalDays;
            if (day < 0 || day >= 42)
                return null;
            return new MonthCalendarItem { Content = new CalendarDate(this, date.Date) };
        }

        // Like the Calendar's grid, a month starting on the first weekday gets a whole week before it.
        private DateTime FirstVisibleDay()
        {
            DateTime first = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
            int before = ((int)first.DayOfWeek - (int)FirstDayOfWeek + 7) % 7;
            return first.AddDays(-(before == 0 ? 7 : before));
        }

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            if (DateSelectionChanged != null)
                DateSelectionChanged(this, new DateSelectionChangedEventArgs { AddedDates = e.AddedItems });
        }

        protected override void OnDisplayDateChanged(CalendarDateChangedEventArgs e)
        {
            base.OnDisplayDateChanged(e);
            DateTime added = e.AddedDate ?? DateTime.MinValue, removed = e.RemovedDate ?? DateTime.MinValue;
            if (VisibleMonthChanged != null && (added.Year != removed.Year || added.Month != removed.Month))
                VisibleMonthChanged(this, new RoutedEventArgs());
        }
    }
}

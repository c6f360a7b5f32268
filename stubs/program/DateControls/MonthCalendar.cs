// PLACEHOLDER (skeleton): replaced by the recording-control issue.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Samples.KMoore.WPFSamples.DateControls
{
    public class CalendarDate
    {
        public DateTime Date { get; set; }
        public bool IsSelectable { get; set; }
    }

    public class MonthCalendarItem : ContentControl
    {
    }

    public class DateSelectionChangedEventArgs : RoutedEventArgs
    {
        public IList<DateTime> AddedDates { get; set; }
    }

    public class MonthCalendar : Control
    {
        public IEnumerable<CalendarDate> VisibleDays { get; set; }
        public MonthCalendarItem GetContainerFromDate(DateTime date) { return null; }
        public DateTime? SelectedDate { get; set; }
        public ObservableCollection<DateTime> SelectedDates { get; set; }
    }
}

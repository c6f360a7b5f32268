using System.Windows.Controls;

namespace torlaNia
{
    /// <summary>
    /// Re-defines a slider
    /// Instead of the base value changed handling, the slider raises its own IntervalChanged event
    /// </summary>
    public class lwSlider : System.Windows.Controls.Slider
    {
        #region Assistant Function
        /// <summary>
        /// Raise a new IntervalChanged event in place of the ValueChanged handling of the class System.Windows.Controls.Slider
        /// </summary>
        private void RaiseIntervalChangedEvent()
        {
            // The routed event comes from lwListViewItem, so handlers must subscribe to
            // lwListViewItem.IntervalChangedEvent.
            this.RaiseEvent(new System.Windows.RoutedEventArgs(lwListViewItem.IntervalChangedEvent));
        }
        #endregion
        /// <summary>
        /// Redefined methods
        /// The base OnValueChanged() is not called, so the ValueChanged event of the Slider class is not raised
        /// </summary>
        /// <param name="old">the previous Value</param>
        /// <param name="newvalue">the new Value</param>
        protected override void OnValueChanged(double old, double newvalue)
        {
            // Runs for every Value change, including ones set in code, and sends neither old nor
            // new value, so handlers must read Value themselves.
            RaiseIntervalChangedEvent();
        }
    }
}

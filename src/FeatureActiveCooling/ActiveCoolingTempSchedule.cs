/*
 * Holds a fan start value and a fan maximum value and raises ParameterChanged when either one
 * actually changes. Setting an equal value, or copying an identical schedule, raises nothing.
 */
using System;

namespace FeatureActiveCooling
{
    public class ActiveCoolingTempSchedule
    {
        private int _fanStart;
        private int _fanMax;
        public event EventHandler ParameterChanged;

        public int FanStart
        {
            get { return _fanStart; }
            set
            {
                if (_fanStart == value)
                {
                    return;
                }

                _fanStart = value;
                OnParameterChanged();
            }
        }
        public int FanMax
        {
            get { return _fanMax; }
            set
            {
                if (_fanMax == value)
                {
                    return;
                }

                _fanMax = value;
                OnParameterChanged();
            }
        }
        public void Copy(ActiveCoolingTempSchedule schedule)
        {
            // Writes the fields directly instead of through the setters, so a copy that changes
            // both values raises one event rather than two. A null schedule throws
            // NullReferenceException.
            var eventTrigger = false;
            if (_fanStart != schedule.FanStart)
            {
                _fanStart = schedule.FanStart;
                eventTrigger = true;
            }
            if (_fanMax != schedule.FanMax)
            {
                _fanMax = schedule.FanMax;
                eventTrigger = true;
            }
            if (eventTrigger)
            {
                OnParameterChanged();
            }

        }
        private void OnParameterChanged()
        {

            // With no subscribers the event is null, so the change notification is dropped.
            if (ParameterChanged != null)
            {

                ParameterChanged(this, new EventArgs());
            }
        }
    }
}

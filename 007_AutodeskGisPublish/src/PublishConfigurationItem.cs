/*
 * Base for configuration items, implementing INotifyPropertyChanged with a hand-written event
 * whose add and remove are synchronized on the instance. Subclasses call InvokePropertyChanged
 * with a property name after a value changes, and it raises the event with this item as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autodesk.Gis.Publish
{
    public class PublishConfigurationItem : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler mPropertyChanged;

        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mPropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this.mPropertyChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mPropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this.mPropertyChanged, value);
            }
        }
        /// <summary>
        /// Virtual, so a subclass can change how the notification is delivered;
        /// InvokePropertyChanged always routes through here.
        /// </summary>
        protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
        {
            // Reads the delegate into a local once, so a remove on another thread between the null
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler dataChanged = this.mPropertyChanged;
            if (dataChanged != null)
            {
                dataChanged(value0, value1);
            }
        }

        protected PublishConfigurationItem()
        {
        }

        protected void InvokePropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Derived classes raise change events through a PropertyNotifier. It is built in the constructor
 * around the private OnPropertyChanged, so every event is raised with this object as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Base for objects that tell the screen of their property changes.
    /// </summary>
    public abstract class PropertyNotificationObject : INotifyPropertyChanged
    {
        protected PropertyNotificationObject()
        {
            // Created in the base constructor, so derived constructors can already raise changes.
            PropertyNotifier = new PropertyNotifier(OnPropertyChanged);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected PropertyNotifier PropertyNotifier { get; private set; }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property, so setters can omit it.
        /// </summary>
        protected bool SetAndRaiseIfNecessary<T>(ref T field, T value, Action<T, T> onChanged = null, IEqualityComparer<T> comparer = null, [CallerMemberName] string propertyName = null)
        {
            return PropertyNotifier.SetAndRaiseIfNecessary(ref field, value, onChanged, comparer, propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyNotifier.RaisePropertyChanged(propertyName);
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}

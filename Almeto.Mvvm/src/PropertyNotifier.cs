using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Stores property values for its owner and raises PropertyChanged through the owner's raise
    /// method, only when a value really changes.
    /// </summary>
    public class PropertyNotifier
    {
        private readonly Action<PropertyChangedEventArgs> _raisePropertyChanged;

        public PropertyNotifier(Action<PropertyChangedEventArgs> raisePropertyChanged)
        {
            _raisePropertyChanged = raisePropertyChanged;
        }

        public bool SetAndRaiseIfNecessary<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetAndRaiseIfNecessary(ref field, value, null, null, propertyName);
        }

        public bool SetAndRaiseIfNecessary<T>(ref T field, T value, Action<T, T> onChanged, [CallerMemberName] string propertyName = null)
        {
            return SetAndRaiseIfNecessary(ref field, value, onChanged, null, propertyName);
        }

        /// <summary>
        /// An equal value, by comparer or else by the type's default equality, changes nothing.
        /// Otherwise the value is stored, PropertyChanged is raised and onChanged(old, new) runs.
        /// </summary>
        public bool SetAndRaiseIfNecessary<T>(ref T field, T value, Action<T, T> onChanged, IEqualityComparer<T> comparer, [CallerMemberName] string propertyName = null)
        {
            if ((comparer ?? EqualityComparer<T>.Default).Equals(field, value))
                return false;
            var oldValue = field;
            field = value;
            RaisePropertyChanged(propertyName);
            onChanged?.Invoke(oldValue, value);
            return true;
        }

        public void RaisePropertyChanged(string propertyName)
        {
            _raisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}

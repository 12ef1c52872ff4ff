/*
 * Holds its source only through a weak reference and subscribes through WPF's
 * PropertyChangedEventManager, so an observer does not keep the source object alive. Received
 * events are split into single-property and all-properties cases for subclasses to handle.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace ALMETO.Core {
    public abstract class PropertyObserverBase : IWeakEventListener {

        private WeakReference _propertySourceRef;

        #region Constructors

        public PropertyObserverBase(INotifyPropertyChanged propertySource) {
            _propertySourceRef = new WeakReference(propertySource);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Does nothing once the source has been collected.
        /// </summary>
        protected void AddListener(string propertyName) {
            var propertySource = GetPropertySource();
            if (propertySource != null) {
                PropertyChangedEventManager.AddListener(propertySource, this, propertyName);
            }
        }

        protected void RemoveListener(string propertyName) {
            var propertySource = GetPropertySource();
            if (propertySource != null) {
                PropertyChangedEventManager.RemoveListener(propertySource, this, propertyName);
            }
        }

        protected INotifyPropertyChanged GetPropertySource() {
            try {
                // Target is null after collection; any exception while reading it is also turned
                // into null.
                return (INotifyPropertyChanged)_propertySourceRef.Target;
            } catch {
                return null;
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
            if (managerType == typeof(PropertyChangedEventManager)) {
                string propertyName = ((PropertyChangedEventArgs)e).PropertyName;
                // A null or empty name is the INotifyPropertyChanged signal that all properties
                // may have changed.
                if (string.IsNullOrEmpty(propertyName)) {
                    return OnAllPropertiesChanged();
                } else {
                    return OnPropertyChanged(propertyName);
                }
            }
            // Events from any other manager are reported as not handled.
            return false;
        }

        protected abstract bool OnPropertyChanged(string propertyName);
        protected abstract bool OnAllPropertiesChanged();

        #endregion Methods
    }
}

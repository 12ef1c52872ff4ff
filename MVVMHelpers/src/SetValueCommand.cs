using System;
using System.Windows;
using System.Windows.Input;
using ALMETO.Core;

namespace MVVMHelpers
{
    /// <summary>
    /// Represents a command that sets the property of <see cref="Source"/>, 
    /// according to its <see cref="Property"/> name, to the given parameter
    /// </summary>
    public class SetValueCommand : DependencyObject, ICommand
    {
        /// <summary>
        /// DependencyProperty that represents the object for which we need to set the property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Object), typeof(SetValueCommand), 
            new PropertyMetadata(null, OnSourceChanged));

        /// <summary>
        /// Deriving from DependencyObject lets Source and Property take bindings. A change to
        /// either can change CanExecute, so both callbacks tell bound controls to query again.
        /// </summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SetValueCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The object for which we need to set the property.
        /// </summary>
        public object Source
        {
            get { return GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        
        /// <summary>
        /// DependencyProperty that represents the name of the property to set in <see cref="Execute"/>
        /// </summary>
        public static readonly DependencyProperty PropertyProperty =
            DependencyProperty.Register("Property", 
            typeof(String), typeof(SetValueCommand), 
            new PropertyMetadata(null, OnPropertyChanged));

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SetValueCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The property name to be set in <see cref="Execute"/>
        /// </summary>
        public string Property
        {
            get { return (string)GetValue(PropertyProperty); }
            set { SetValue(PropertyProperty, value); }
        }


        /// <summary>
        /// Raised only when Source or Property changes, not when members of the Source object
        /// change.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/> event if there are any subscribers.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true if the source property exist.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // The parameter plays no part in this check. Any value, including null, may be
            // written.
            return Source != null && Source.HasProperty(Property);
        }

        /// <summary>
        /// Sets the property of <see cref="Source"/>, according to its <see cref="Property"/> name, 
        /// to the given parameter and attempts to refresh the property target.
        /// </summary>
        public void Execute(object parameter)
        {
            // Checked again because callers may invoke Execute without calling CanExecute first.
            if (!CanExecute(parameter))
                return;
            Source.SetPropertyValue<object>(Property, parameter);
            Source.GetPropertyValueOrDefault<object>(Property);
        }
    }
}

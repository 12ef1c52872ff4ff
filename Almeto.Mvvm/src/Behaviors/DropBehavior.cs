/*
 * Lets a UI element accept drops and hands the dropped data to a command. Attaching subscribes to
 * DragEnter and Drop and turns AllowDrop on; detaching undoes all three. Both handlers fetch the
 * data in the same way: through DataObjectDataAccess when one is set, otherwise straight from the
 * drag's data object by DefaultDataFormat. Command.CanExecute on that data then decides both the
 * drag effect shown on entry and whether Drop runs Command.Execute.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Almeto.Mvvm.Behaviors
{
    public class DropBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DragEnter += OnDragEnter;
            AssociatedObject.Drop += OnDrop;
            AssociatedObject.AllowDrop = true;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DragEnter -= OnDragEnter;
            AssociatedObject.Drop -= OnDrop;
            AssociatedObject.AllowDrop = false;
        }

        public static readonly DependencyProperty DefaultDataFormatProperty = DependencyProperty.Register("DefaultDataFormat", typeof(string), typeof(DropBehavior));

        public string DefaultDataFormat
        {
            get { return (string) GetValue(DefaultDataFormatProperty); }
            set { SetValue(DefaultDataFormatProperty, value); }
        }

        /// <summary>
        /// A plain property rather than a dependency property, so it is set as an object and does
        /// not take part in binding or change notification.
        /// </summary>
        public IDataObjectDataAccess DataObjectDataAccess { get; set; }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof (ICommand), typeof (DropBehavior));

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty DragDropEffectProperty = DependencyProperty.Register("DragDropEffect", typeof(DragDropEffects), typeof(DropBehavior));

        public DragDropEffects DragDropEffect
        {
            get { return (DragDropEffects)GetValue(DragDropEffectProperty); }
            set { SetValue(DragDropEffectProperty, value); }
        }

        void OnDragEnter(object sender, DragEventArgs e)
        {
            var dataAccess = DataObjectDataAccess;
            var defaultFormat = DefaultDataFormat;
            // Without a data access object, presence is checked only for DefaultDataFormat, so a
            // drag in any other format is refused here.
            var hasData = dataAccess != null ? dataAccess.HasData(e.Data, defaultFormat) : e.Data.GetDataPresent(defaultFormat);
            if (!hasData)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            
            var data = dataAccess != null ? dataAccess.GetData(e.Data, defaultFormat) : e.Data.GetData(defaultFormat);
            // Example: a command from AsyncCommandBase that is already executing returns false
            // from CanExecute, so the cursor shows None even though the data is present.
            e.Effects = Command.CanExecute(data) ? DragDropEffect : DragDropEffects.None;
        }

        void OnDrop(object sender, DragEventArgs e)
        {
            var dataAccess = DataObjectDataAccess;
            var defaultFormat = DefaultDataFormat;
            var hasData = dataAccess != null ? dataAccess.HasData(e.Data, defaultFormat) : e.Data.GetDataPresent(defaultFormat);
            if (!hasData) return;

            var data = dataAccess != null ? dataAccess.GetData(e.Data, defaultFormat) : e.Data.GetData(defaultFormat);
            // CanExecute is checked again at drop time, because the command's state may have
            // changed since DragEnter.
            if (Command.CanExecute(data)) Command.Execute(data);
        }
    }
}

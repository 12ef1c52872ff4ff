namespace Almeto.Mvvm
{
    /// <summary>
    /// Screen model that wraps one model object.
    /// </summary>
    public class EditableModelViewModel<T> : PropertyNotificationObject
    {
        public EditableModelViewModel(T modelObject)
        {
            ModelObject = modelObject;
        }

        public T ModelObject { get; private set; }
    }
}

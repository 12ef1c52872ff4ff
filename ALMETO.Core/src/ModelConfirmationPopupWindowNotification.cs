using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace ALMETO.Core
{
    /// <summary>
    /// Prompt that shows a model to be confirmed or edited; ModelObject is null when cancelled.
    /// </summary>
    public class ModelConfirmationPopupWindowNotification<T> : Notification
    {
        public T ModelObject { get; set; }
    }
}

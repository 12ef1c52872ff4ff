using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Linq;
using System.Windows;

namespace ALMETO.Core
{
    /// <summary>
    /// Adaptation from IPopupWindowAction interface to be used in all popup windows in the application.
    /// </summary>
    public interface IPopupWindowActionAware
    {      
        /// <summary>
        /// Window hosting the popup, set by the popup action.
        /// </summary>
        Window HostWindow { get; set; }

        /// <summary>
        /// Notification that opened the popup, giving access to its content.
        /// </summary>
        Notification HostNotification { get; set; }

    }
}

using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace ALMETO.Core
{
    /// <summary>
    /// Prompt for one number; Value stays null when none is given.
    /// </summary>
    public class NumberInputViewModel : Notification
    {
        public decimal? Value { get; set; }
    }
}

/*
 * Exposes a settable selection flag through IsSelected.
 */
namespace ALMETO.Core
{
    internal interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}

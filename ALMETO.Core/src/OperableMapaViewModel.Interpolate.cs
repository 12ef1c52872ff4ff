/*
 * Interpolates the selected cells of the map in two calls. Without arguments it reads the map's
 * values at the four corners of the selection and raises the interpolation popup with them,
 * passing OnInterpolateInteractionRequestResult to handle the reply. With arguments it disables
 * the max and min verification, picks horizontal, vertical or two-dimensional interpolation from
 * GetInterpolationMode, writes, and enables the verification again.
 */
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace ALMETO.Core
{
    public partial class OperableMapaViewModel<TData, TCarga, TLinha>
    {
        /// <summary>
        /// Helper method of the command to interpolate the selected cells. Without arguments it
        /// prompts for them, starting from the values at the corners of the selection.
        /// </summary>
        /// <param name="args">The corner values to interpolate between.</param>
        private void Interpolate(InterpolationArgs args)
        {
            if (args == null)
            {
                // Corners come from the first and last distinct row and load in SelectedCells
                // order. For example, selecting row 1000 at loads 0, 1 and 2 gives one row, so F00
                // and FN0 both read cell (1000, 0). With no selection First throws.
                var linhas = SelectedCells.Select(n => n.Linha).Distinct().ToList();
                var cargas = SelectedCells.Select(n => n.Carga).Distinct().ToList();
                var cantos = new InterpolationArgs
                {
                    F00 = Mapa[linhas.First(), cargas.First()].Value,
                    F0N = Mapa[linhas.First(), cargas.Last()].Value,
                    FN0 = Mapa[linhas.Last(), cargas.First()].Value,
                    FNN = Mapa[linhas.Last(), cargas.Last()].Value
                };
                // Nothing is written in this call; the method returns right after raising the
                // popup.
                InterpolateInteractionRequest.Raise(new ModelConfirmationPopupWindowNotification<InterpolationArgs> { Title = InterpolatePopupTitle, ModelObject = cantos }, OnInterpolateInteractionRequestResult);
                return;
            }

            DisableMaxAndMinVerification();
            // A mode that matches none of the cases writes nothing, but verification is still
            // re-enabled.
            switch (GetInterpolationMode())
            {
                case InterpolationMode.UnidimensionalHorizontal:
                    InterpolateUnidimensionalHorizontal(args);
                    break;
                case InterpolationMode.UnidimensionalVertical:
                    InterpolateUnidimensionalVertical(args);
                    break;
                case InterpolationMode.Bidimensional:
                    InterpolateBidimensional(args);
                    break;
            }
            EnableMaxAndMinVerification();
        }
    }
}

/*
 * Wraps one TCarga as an editable column view model and adds an IsVisible flag. The flag starts
 * true and notifies bindings when it changes.
 */
using Almeto.Mvvm;

namespace ALMETO.Core
{
    public class MapaColunaViewModel<TCarga> : EditableModelViewModel<TCarga>
            where TCarga : ModelBase, new()
    {
        public MapaColunaViewModel(TCarga carga) : base(carga)
        {
        }

        private bool _isVisible = true;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                this.SetAndRaiseIfNecessary(ref _isVisible, value);
            }
        }
    }
}

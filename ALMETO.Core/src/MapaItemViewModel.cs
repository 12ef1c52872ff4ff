/*
 * View model for one map cell. It wraps the TData value for editing and keeps the Linha and Carga
 * it belongs to, both fixed at construction. Its flags and PorcentagemUso are stored here rather
 * than derived from the data, and each setter goes through SetAndRaiseIfNecessary so bindings hear
 * about changes.
 */
using Almeto.Mvvm;

namespace ALMETO.Core
{
    public class MapaItemViewModel<TData, TCarga, TLinha> : EditableModelViewModel<TData>, ISelectable
            where TData : ModelBase, new()
    {
        public MapaItemViewModel(TData data, TLinha linha, TCarga carga)
            :base(data)
        {
            Linha = linha;
            Carga = carga;
        }

        public TLinha Linha { get; private set; }
        public TCarga Carga { get; private set; }

        /// <summary>
        /// Starts at 0 and is never computed in this class; callers set it.
        /// </summary>
        private decimal _porcentagemUso;
        public decimal PorcentagemUso
        {
            get
            {
                return _porcentagemUso;
            }
            set
            {
                this.SetAndRaiseIfNecessary(ref _porcentagemUso, value);
            }
        }


        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                this.SetAndRaiseIfNecessary(ref _isSelected, value);
            }
        }

        /// <summary>
        /// IsEnabled and CanChangeValue start true, so a new cell is enabled and editable, while
        /// IsSelected and IsSemiSequencial start false.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                this.SetAndRaiseIfNecessary(ref _isEnabled, value);
            }
        }

        private bool _isSemiSequencial = false;
        public bool IsSemiSequencial
        {
            get { return _isSemiSequencial; }
            set
            {
                this.SetAndRaiseIfNecessary(ref _isSemiSequencial, value);
            }
        }

        private bool _canChangeValue = true;
        public bool CanChangeValue
        {
            get { return _canChangeValue; }
            set
            {
                this.SetAndRaiseIfNecessary(ref _canChangeValue, value);
            }
        }
    }
}

/*
 * Wraps one map row for display. The row's Linha is wrapped once as an editable view model. Each
 * column view model asked for gets a MapaItemViewModel, built from the row's data and then reused.
 * IsVisible starts true and notifies on change.
 */
using Almeto.Mvvm;
using System.Collections;
using System.Collections.Generic;

namespace ALMETO.Core
{
    public class MapaLinhaViewModel<TData, TCarga, TLinha> : PropertyNotificationObject
        where TData : ModelBase, new()
            where TCarga : ModelBase, new()
                where TLinha : ModelBase, new()
    {
        private IDictionary<MapaColunaViewModel<TCarga>, MapaItemViewModel<TData, TCarga, TLinha>> _items;

        public MapaLinhaViewModel(IMapaLinhaItem<TData, TCarga, TLinha> mapaLinhaItem)
        {
            MapaLinhaItem = mapaLinhaItem;
            Linha = new EditableModelViewModel<TLinha>(mapaLinhaItem.Linha);
            _items = new Dictionary<MapaColunaViewModel<TCarga>, MapaItemViewModel<TData, TCarga, TLinha>>();
        }

        public IMapaLinhaItem<TData, TCarga, TLinha> MapaLinhaItem { get; private set; }
        public EditableModelViewModel<TLinha> Linha { get; private set; }


        public MapaItemViewModel<TData, TCarga, TLinha> this[MapaColunaViewModel<TCarga> cargaViewModel]
        {
            get
            {
                MapaItemViewModel<TData, TCarga, TLinha> itemViewModel;

                // The first request for a column reads MapaLinhaItem[carga]. That read throws
                // KeyNotFoundException when the row holds no value for that carga, and nothing is
                // cached in that case.
                if (!this._items.ContainsKey(cargaViewModel))
                {
                    var carga = cargaViewModel.ModelObject;
                    var data = this.MapaLinhaItem[carga];
                    itemViewModel = new MapaItemViewModel<TData, TCarga, TLinha>(data, this.Linha.ModelObject, carga);
                    // The cache is keyed by the column view model, not by its carga, and is never
                    // refreshed. A value later replaced in MapaLinhaItem therefore still shows the
                    // old data object here.
                    this._items[cargaViewModel] = itemViewModel;
                }
                else
                {
                    itemViewModel = this._items[cargaViewModel];
                }

                return itemViewModel;
            }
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

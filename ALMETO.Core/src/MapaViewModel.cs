/*
 * Builds a grid screen model from a map. Setting Mapa collects every distinct load found in any
 * row into Colunas, then wraps each row in a row screen model and subscribes to the cell of that
 * row for each column and to the cell's model object. The private handlers pass those events on to
 * protected virtual hooks that subclasses override, and changes to Linhas and Colunas reach their
 * own hooks. Cells are reached by indexing a row with a column, so Celulas and SelectedCells are
 * computed again on each read from the current rows and columns.
 */
using Almeto.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace ALMETO.Core
{
    /// <summary>
    /// Screen model of a Cal/Map structure: one row screen model per row of the map and one column
    /// screen model per load, with the cells' selection and value changes passed to hooks.
    /// </summary>
    public class MapaViewModel<TData, TCarga, TLinha> : PropertyNotificationObject
        where TData : ModelBase, new()
        where TCarga : ModelBase, new()
        where TLinha : ModelBase, new()
    {
        /// <summary>
        /// Backs Mapa. It stays null after the parameterless constructor until a map is assigned.
        /// </summary>
        private IMapa<TData, TCarga, TLinha> _mapa;

        public MapaViewModel()
        {
            // The collections and their handlers must exist before Mapa is first set, which is why
            // the other constructor chains to this one.
            Linhas = new ObservableCollection<MapaLinhaViewModel<TData, TCarga, TLinha>>();
            Colunas = new ObservableCollection<MapaColunaViewModel<TCarga>>();
            // The lambdas pass only the event args to the hooks. The sender is always the
            // collection itself.
            Linhas.CollectionChanged += (s, e) => OnLinhasCollectionChanged(e);
            Colunas.CollectionChanged += (s, e) => OnColunasCollectionChanged(e);
        }

        public MapaViewModel(IMapa<TData, TCarga, TLinha> mapa)
            : this()
        {
            // Runs the full setter, so the hooks PreMapaSet and PostMapaSet already fire during
            // construction.
            Mapa = mapa;
        }

        public ObservableCollection<MapaLinhaViewModel<TData, TCarga, TLinha>> Linhas { get; private set; }

        public ObservableCollection<MapaColunaViewModel<TCarga>> Colunas { get; private set; }

        /// <summary>
        /// Setting it rebuilds the rows and columns between PreMapaSet and PostMapaSet.
        /// </summary>
        public IMapa<TData, TCarga, TLinha> Mapa
        {
            get { return _mapa; }
            set
            {
                PreMapaSet(value);
                // Celulas still walks the old rows and columns here, so the unsubscribing must
                // come before the Clear calls. Otherwise the old cells would keep calling the
                // hooks.
                foreach (var celula in Celulas)
                {
                    celula.PropertyChanged -= OnCelulaPropertyChanged;
                    celula.ModelObject.PropertyChanged -= OnCelulaModelObjectPropertyChanged;
                }
                // Each Clear raises a Reset through the collection hooks before the new map is
                // stored.
                Linhas.Clear();
                Colunas.Clear();
                _mapa = value;
                if (_mapa != null)
                {
                    // A load that appears in only one row still gets a column. Duplicates are
                    // merged by the load type's equality, for example rows with loads {0, 1} and
                    // {1, 2} give three columns.
                    foreach (var carga in _mapa.AsGenericEnumerable().SelectMany(n => n.AsGenericEnumerable()).Select(n => n.Carga).Distinct())
                        Colunas.Add(new MapaColunaViewModel<TCarga>(carga));
                    foreach (var linha in _mapa.AsGenericEnumerable())
                    {
                        var linhaViewModel = new MapaLinhaViewModel<TData, TCarga, TLinha>(linha);
                        // Wires the same row-by-column set of cells that Celulas enumerates, so
                        // the loop above can later detach exactly these handlers.
                        foreach (var coluna in Colunas)
                        {
                            linhaViewModel[coluna].PropertyChanged += OnCelulaPropertyChanged;
                            linhaViewModel[coluna].ModelObject.PropertyChanged += OnCelulaModelObjectPropertyChanged;
                        }
                        Linhas.Add(linhaViewModel);
                    }
                }
                // Raised only after the rows and columns are rebuilt, so bound views see complete
                // collections. PostMapaSet runs after it.
                RaisePropertyChanged(nameof(Mapa));
                PostMapaSet();
            }
        }

        /// <summary>
        /// The selected cells, row by row.
        /// </summary>
        public IEnumerable<MapaItemViewModel<TData, TCarga, TLinha>> SelectedCells
        {
            // Lazy: each enumeration walks every cell again, row by row and, within a row, column
            // by column.
            get { return Celulas.Where(n => n.IsSelected); }
        }

        public bool HasSelectedValues
        {
            // Stops at the first selected cell.
            get { return SelectedCells.Any(); }
        }

        private IEnumerable<MapaItemViewModel<TData, TCarga, TLinha>> Celulas
        {
            // Gives rows times columns cells, for example 3 rows and 3 loads give 9.
            get { return Linhas.SelectMany(linha => Colunas.Select(coluna => linha[coluna])); }
        }

        /// <summary>
        /// Called while Mapa still returns the old map. The value argument is the incoming map,
        /// which may be null.
        /// </summary>
        protected virtual void PreMapaSet(IMapa<TData, TCarga, TLinha> value)
        {
        }

        protected virtual void PostMapaSet()
        {
        }

        protected virtual void OnMapaItemPropertyChanged(MapaItemViewModel<TData, TCarga, TLinha> item, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnMapaItemModelObjectPropertyChanged(TData modelObject, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnLinhasCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        protected virtual void OnColunasCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        private void OnCelulaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast holds for the cell screen models subscribed in the Mapa setter.
            OnMapaItemPropertyChanged((MapaItemViewModel<TData, TCarga, TLinha>)sender, e);
        }

        private void OnCelulaModelObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is a cell's ModelObject subscribed in the Mapa setter, hence the cast to
            // TData.
            OnMapaItemModelObjectPropertyChanged((TData)sender, e);
        }
    }
}

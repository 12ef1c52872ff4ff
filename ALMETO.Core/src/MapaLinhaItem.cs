/*
 * Represents one row of a map as a fixed Linha plus a dictionary from TCarga to TData. The typed
 * indexer reads and writes that dictionary, and the object indexer casts and forwards to it.
 * Enumeration yields a MapaItem for each stored carga through MapaLinhaEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ALMETO.Core
{
    [Serializable]
    public class MapaLinhaItem<TData, TCarga, TLinha>
        : IMapaLinhaItem<TData, TCarga, TLinha>
    {
        private IDictionary<TCarga, TData> _cargaDataMapper;

        public MapaLinhaItem(TLinha linha)
        {
            Linha = linha;
            _cargaDataMapper = new Dictionary<TCarga, TData>();
        }

        public TLinha Linha { get; protected set; }

        /// <summary>
        /// Reading an absent carga throws KeyNotFoundException; writing adds the entry or replaces
        /// the existing value.
        /// </summary>
        public TData this[TCarga carga]
        {
            get
            {
                return _cargaDataMapper[carga];
            }
            set
            {
                _cargaDataMapper[carga] = value;
            }
        }

        public IEnumerator<IMapaItem<TData, TCarga, TLinha>> GetEnumerator()
        {
            return this.CreateEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        object IMapaLinhaItem.Linha
        {
            get { return Linha; }
        }

        /// <summary>
        /// A key or value of the wrong type makes the cast throw InvalidCastException before
        /// anything is stored.
        /// </summary>
        public object this[object carga]
        {
            get { return this[(TCarga)carga]; }

            set { this[(TCarga)carga] = (TData)value; }
        }

        IEnumerator<IMapaItem> IEnumerable<IMapaItem>.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        private IEnumerator<IMapaItem<TData, TCarga, TLinha>> CreateEnumerator()
        {
            return new MapaLinhaEnumerator<TData, TCarga, TLinha>(this._cargaDataMapper.Keys, this);
        }
    }
}

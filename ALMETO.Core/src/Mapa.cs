/*
 * Stores a two-level table in which each TLinha key maps to a MapaLinhaItem row, and each row maps
 * TCarga keys to TData values. Both keys pass through the virtual Coerce hooks before every lookup
 * or store. The object-typed members cast and forward to the typed ones. Enumeration walks the row
 * keys.
 */
using ALMETO.Core;
using System;
using System.Collections.Generic;

namespace ALMETO.Core
{
    [Serializable]
    public class Mapa<TData, TCarga, TLinha> : ModelBase, IMapa<TData, TCarga, TLinha>
    {
        private IDictionary<TLinha, IMapaLinhaItem<TData, TCarga, TLinha>> _linhaMapper;

        public Mapa()
        {
            _linhaMapper = new Dictionary<TLinha, IMapaLinhaItem<TData, TCarga, TLinha>>();
        }

        /// <summary>
        /// Reading a cell whose row or carga was never set throws KeyNotFoundException from the
        /// underlying dictionaries.
        /// </summary>
        public TData this[TLinha linha, TCarga carga]
        {
            get
            {
                var linhaCoerced = this.CoerceLinha(linha);
                var cargaCoerced = this.CoerceCarga(carga);
                var linhaItem = this[linhaCoerced];
                return linhaItem[cargaCoerced];
            }

            set
            {
                var linhaCoerced = this.CoerceLinha(linha);
                var cargaCoerced = this.CoerceCarga(carga);

                // Rows are created on first write, so writing (l, c) with no row for l adds an
                // empty row and then the value.
                if (!_linhaMapper.ContainsKey(linhaCoerced))
                    _linhaMapper[linhaCoerced] = new MapaLinhaItem<TData, TCarga, TLinha>(linhaCoerced);
                // This indexer coerces linha a second time, so an override of CoerceLinha must
                // return the same key when given an already coerced one.
                var linhaItem = this[linhaCoerced];
                linhaItem[cargaCoerced] = value;
            }
        }
        public IMapaLinhaItem<TData, TCarga, TLinha> this[TLinha linha]
        {
            get { return _linhaMapper[this.CoerceLinha(linha)]; }
        }

        public IEnumerator<IMapaLinhaItem<TData, TCarga, TLinha>> GetEnumerator()
        {
            return this.CreateEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        public object this[object linha, object carga]
        {
            get { return this[(TLinha)linha, (TCarga)carga]; }

            set { this[(TLinha)linha, (TCarga)carga] = (TData)value; }
        }

        public IMapaLinhaItem this[object linha]
        {
            get { return this[(TLinha)linha]; }
        }

       IEnumerator<IMapaLinhaItem> IEnumerable<IMapaLinhaItem>.GetEnumerator()
        {
            return this.CreateEnumerator();
        }

        /// <summary>
        /// Identity by default. A subclass can override it to map equivalent keys onto one stored
        /// key.
        /// </summary>
        protected virtual TLinha CoerceLinha(TLinha linha)
        {
            return linha;
        }

        protected virtual TCarga CoerceCarga(TCarga carga)
        {
            return carga;
        }

        private IEnumerator<IMapaLinhaItem<TData, TCarga, TLinha>> CreateEnumerator()
        {
            return new MapaEnumerator<TData, TCarga, TLinha>(this._linhaMapper.Keys, this);
        }
    }
}

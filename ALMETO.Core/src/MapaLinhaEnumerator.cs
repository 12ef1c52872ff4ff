/*
 * Enumerates one row's cells by stepping through its carga keys. On each read of Current it builds
 * a MapaItem from the row's Linha, the current carga and the value stored under that carga.
 */
using System.Collections;
using System.Collections.Generic;

namespace ALMETO.Core
{
    public class MapaLinhaEnumerator<TData, TCarga, TLinha> : IEnumerator<IMapaItem<TData, TCarga, TLinha>>
    {
        private IEnumerator<TCarga> _cargas;
        private IMapaLinhaItem<TData, TCarga, TLinha> _linha;

        public MapaLinhaEnumerator(IEnumerable<TCarga> cargas, IMapaLinhaItem<TData, TCarga, TLinha> linha)
        {
            this._cargas = cargas.GetEnumerator();
            this._linha = linha;
        }

        public IMapaItem<TData, TCarga, TLinha> Current
        {
            get { return this.GetCurrent(); }
        }

        public void Dispose()
        {
            this._cargas.Dispose();
        }

        object IEnumerator.Current
        {
            get { return this.GetCurrent(); }
        }

        public bool MoveNext()
        {
            return this._cargas.MoveNext();
        }

        public void Reset()
        {
            this._cargas.Reset();
        }

        /// <summary>
        /// Each call makes a new MapaItem holding the value read at that moment. Two reads of
        /// Current therefore return different objects, and a later change to the row does not show
        /// in an item already returned.
        /// </summary>
        public IMapaItem<TData, TCarga, TLinha> GetCurrent()
        {
            var carga = this._cargas.Current;
            var data = this._linha[carga];
            return new MapaItem<TData, TCarga, TLinha>(this._linha.Linha, carga, data);
        }
    }
}

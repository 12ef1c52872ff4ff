/*
 * Enumerates a map's rows by stepping through its row keys and asking the map for the row under
 * the current key. Moving, resetting and disposing all go straight to the key enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace ALMETO.Core
{
    public class MapaEnumerator<TData, TCarga, TLinha> : IEnumerator<IMapaLinhaItem<TData, TCarga, TLinha>>
    {
        private IEnumerator<TLinha> _linhas;
        private IMapa<TData, TCarga, TLinha> _mapa;

        public MapaEnumerator(IEnumerable<TLinha> linhas, IMapa<TData, TCarga, TLinha> mapa)
        {
            this._linhas = linhas.GetEnumerator();
            this._mapa = mapa;
        }

        public IMapaLinhaItem<TData, TCarga, TLinha> Current
        {
            get { return this.GetCurrent(); }
        }

        public void Dispose()
        {
            this._linhas.Dispose();
        }

        object IEnumerator.Current
        {
            get { return this.GetCurrent(); }
        }

        public bool MoveNext()
        {
            return this._linhas.MoveNext();
        }

        public void Reset()
        {
            this._linhas.Reset();
        }

        /// <summary>
        /// Looks the row up again on every read of Current instead of caching it.
        /// </summary>
        private IMapaLinhaItem<TData, TCarga, TLinha> GetCurrent()
        {
            return this._mapa[_linhas.Current];
        }
    }
}

/*
 * Carries one cell of a map as a (Linha, Carga, Data) triple fixed at construction. The setters
 * are protected, so only subclasses can change it, and the IMapaItem members return the same
 * values as object.
 */
using System;

namespace ALMETO.Core
{
    [Serializable]
    public class MapaItem <TData, TCarga, TLinha>
        : IMapaItem<TData, TCarga, TLinha>
    {
        public MapaItem(TLinha linha, TCarga carga, TData data)
        {
            Linha = linha;
            Carga = carga;
            Data = data;
        }

        public TLinha Linha { get; protected set; }
        public TCarga Carga { get; protected set; }
        public TData Data { get; protected set; }

        object IMapaItem.Linha
        {
            get { return Linha; }
        }

        object IMapaItem.Carga
        {
            get { return Carga; }
        }

        object IMapaItem.Data
        {
            get { return Data; }
        }
    }
}

/*
 * Describes a table that is read and written by a linha key and then a carga key. A map yields its
 * linha items, each linha item yields its cell items, and each cell item reports its linha, carga
 * and data. Each object-typed interface has a generic counterpart that re-declares its members
 * with typed ones.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Almeto.Mvvm;
using System.Collections;
using System.Windows;

namespace ALMETO.Core
{
    public interface IMapa : System.Collections.Generic.IEnumerable<IMapaLinhaItem>, System.Collections.IEnumerable
    {
        object this[object linha, object carga] { get; set; }

        IMapaLinhaItem this[object linha] { get; }

    }

    public interface IMapa<TData, TCarga, TLinha> : IMapa, System.Collections.Generic.IEnumerable<IMapaLinhaItem<TData, TCarga, TLinha>>
    {
        /// <summary>
        /// Declared new, so an implementer must supply both this typed indexer and the object-typed
        /// one from IMapa.
        /// </summary>
        new TData this[TLinha linha, TCarga carga] { get; set; }

        new IMapaLinhaItem<TData, TCarga, TLinha> this[TLinha linha] { get; }

    }

    public interface IMapaItem
    {
        object Linha { get; }

        object Carga { get; }

        object Data { get; }
    }

    public interface IMapaItem<TData, TCarga, TLinha> : IMapaItem
    {

        new TLinha Linha { get; }

        new TCarga Carga { get; }

        new TData Data { get; }

    }

    public interface IMapaLinhaItem : System.Collections.Generic.IEnumerable<IMapaItem>, IEnumerable
    {
        object Linha { get; }

        object this[object carga] { get; set; }

    }

    public interface IMapaLinhaItem<TData, TCarga, TLinha> : IMapaLinhaItem, System.Collections.Generic.IEnumerable<IMapaItem>, System.Collections.Generic.IEnumerable<IMapaItem<TData, TCarga, TLinha>>
    {
        new TLinha Linha { get; }

        new TData this[TCarga carga] { get; set; }

    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ALMETO.Core;

namespace Almeto.Mvvm
{
    /// <summary>
    /// Observes a collection and each item in the collection's properties. Note that this is not a collection itself. It can only observe.
    /// </summary>
    /// <typeparam name="TEnumerable">The collection type. Must implement <see cref="IEnumerable{T}"/> and <see cref="INotifyCollectionChanged"/></typeparam>
    /// <typeparam name="TItem">The collection's item type. Must implement <see cref="INotifyPropertyChanged"/>.</typeparam>
    public class CollectionItemObserver<TEnumerable, TItem> : GenericCollectionObserverBase<TEnumerable, TItem>, INotifyPropertyChanged
        where TEnumerable : IEnumerable<TItem>, INotifyCollectionChanged
        where TItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by item, so the same instance, or two items that compare equal, have one
        /// observer, made when the first one is added.
        /// </summary>
        private IDictionary<TItem, PropertyObserver<TItem>> observers;

        protected PropertyNotifier PropertyNotifier;
        private Func<TItem, PropertyObserver<TItem>> _observerFactory;
        public CollectionItemObserver(TEnumerable collection, Func<TItem, PropertyObserver<TItem>> observerFactory)
            : base(collection)
        {
            observers = new Dictionary<TItem, PropertyObserver<TItem>>();
            PropertyNotifier = new PropertyNotifier(RaisePropertyChanged);
            // Setting the factory goes through OnObserverFactoryChanged, which runs OnReset. That
            // builds observers for items already in the collection, so items present at
            // construction are observed too.
            ObserverFactory = observerFactory;
        }

        public CollectionItemObserver(TEnumerable collection)
            : this(collection, n => new PropertyObserver<TItem>(n))
        {
            
        }

        public Func<TItem, PropertyObserver<TItem>> ObserverFactory
        {
            get { return _observerFactory; }
            set { PropertyNotifier.SetAndRaiseIfNecessary(ref _observerFactory, value, OnObserverFactoryChanged); }
        }

        protected virtual void OnObserverFactoryChanged(Func<TItem, PropertyObserver<TItem>> oldValue, Func<TItem, PropertyObserver<TItem>> newValue)
        {
            // Every existing observer is rebuilt so that all items use the new factory.
            OnReset();
        }

        protected override void OnAdd(IList addedItems, int startIndex)
        {
            foreach (TItem addedItem in addedItems)
            {
                // An item already tracked, added once more, keeps its observer.
                if (!observers.ContainsKey(addedItem))
                    observers.Add(addedItem, ObserverFactory(addedItem));
            }
        }

        protected override void OnRemove(IList removedItems, int startIndex)
        {
            foreach (TItem removedItem in removedItems)
            {
                // The same instance still in the collection stays observed. Removing an item that
                // was never tracked throws KeyNotFoundException.
                if (IsStillInCollection(removedItem))
                    continue;
                observers[removedItem].ClearHandlers();
                observers.Remove(removedItem);
            }
        }

        protected override void OnReplace(IList oldItems, IList newItems, int startIndex)
        {
            // Old items are removed before new ones are added, so an item replaced with an equal
            // one is observed in its place, and one replaced with itself keeps its observer.
            foreach (TItem removedItem in oldItems)
            {
                if (IsStillInCollection(removedItem))
                    continue;
                observers[removedItem].ClearHandlers();
                observers.Remove(removedItem);
            }
            foreach (TItem addedItem in newItems)
            {
                if (!observers.ContainsKey(addedItem))
                    observers.Add(addedItem, ObserverFactory(addedItem));
            }
        }

        protected override void OnReset()
        {
            // Old handlers are cleared before the dictionary is emptied, so no dropped observer
            // keeps calling back.
            foreach (var observer in observers.Values)
            {
                observer.ClearHandlers();
            }
            observers.Clear();

            // A collected collection leaves the observer empty.
            var collection = GetCollectionOrDefault();
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    if (!observers.ContainsKey(item))
                        observers.Add(item, ObserverFactory(item));
                }
            }
        }

        /// <summary>
        /// True while the collection still holds this very instance, as when it was added twice.
        /// </summary>
        private bool IsStillInCollection(TItem item)
        {
            var collection = GetCollectionOrDefault();
            return collection != null && collection.Any(n => ReferenceEquals(n, item));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Handlers are cleared but the observers stay in the dictionary, and nothing re-registers
        /// them.
        /// </summary>
        public void ClearHandlers()
        {
            foreach (var observer in observers.Values)
            {
                observer.ClearHandlers();
            }
        }
    }
}

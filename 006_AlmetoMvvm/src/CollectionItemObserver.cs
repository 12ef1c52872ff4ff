using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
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
        /// Keyed by item, so the same instance, or two items that compare equal, cannot appear
        /// twice; adding a duplicate throws.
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
                // Add throws if an equal item is already tracked.
                observers.Add(addedItem, ObserverFactory(addedItem));
            }
        }

        protected override void OnRemove(IList removedItems, int startIndex)
        {
            foreach (TItem removedItem in removedItems)
            {
                // Removing an item that was never tracked throws KeyNotFoundException.
                observers[removedItem].ClearHandlers();
                observers.Remove(removedItem);
            }
        }

        protected override void OnReplace(IList oldItems, IList newItems, int startIndex)
        {
            // New items are added before old ones are removed, so replacing an item with itself or
            // with an equal item throws on Add.
            foreach (TItem addedItem in newItems)
            {
                observers.Add(addedItem, ObserverFactory(addedItem));
            }
            foreach (TItem removedItem in oldItems)
            {
                observers[removedItem].ClearHandlers();
                observers.Remove(removedItem);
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
                    observers.Add(item, ObserverFactory(item));
                }
            }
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

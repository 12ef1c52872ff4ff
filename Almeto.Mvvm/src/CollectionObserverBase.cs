/*
 * Listens to a collection's change notifications through CollectionChangedEventManager weak
 * events, and holds the collection only through a weak reference, so neither side keeps the other
 * alive. ReceiveWeakEvent sends each change action to a virtual hook with empty defaults, which
 * subclasses override. Dispose unsubscribes only while the collection still exists. The generic
 * subclass hands the collection back as TEnumerable, or default once it has been collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace Almeto.Mvvm
{
    public class CollectionObserverBase : IWeakEventListener, IDisposable
    {
        public CollectionObserverBase(INotifyCollectionChanged collection)
        {
            CollectionRef = new WeakReference<INotifyCollectionChanged>(collection);
            // The weak event manager holds this listener weakly, so the observer can be collected
            // without calling Dispose.
            CollectionChangedEventManager.AddListener(collection, this);
        }

        public WeakReference<INotifyCollectionChanged> CollectionRef { get; private set; }

        public INotifyCollectionChanged GetCollectionOrDefault()
        {
            INotifyCollectionChanged target;
            // TryGetTarget fails once the collection has been garbage collected, and then null is
            // returned.
            if (CollectionRef.TryGetTarget(out target)) return target;
            return null;
        }

        public bool IsAlive { get { return GetCollectionOrDefault() != null; } }

        protected virtual void OnAdd(IList addedItems, int startIndex)
        {
            
        }

        protected virtual void OnMove(IList movedItems, int oldStartIndex, int newStartIndex)
        {

        }

        protected virtual void OnRemove(IList removedItems, int startIndex)
        {

        }

        protected virtual void OnReplace(IList oldItems, IList newItems, int startIndex)
        {

        }

        protected virtual void OnReset()
        {

        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CollectionChangedEventManager))
            {
                var args = (NotifyCollectionChangedEventArgs) e;
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        OnAdd(args.NewItems, args.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // For Move, NewItems holds the moved items, and both indices are passed so
                        // an override can tell where they came from.
                        OnMove(args.NewItems, args.OldStartingIndex, args.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Removal fills only OldItems and OldStartingIndex; NewItems is null for
                        // this action.
                        OnRemove(args.OldItems, args.OldStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        OnReplace(args.OldItems, args.NewItems, args.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        OnReset();
                        break;
                }
                // True tells the manager the event was handled; events from any other manager type
                // return false.
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            var collection = GetCollectionOrDefault();
            // A collection that has already been collected has no subscription left to remove.
            if (collection != null) CollectionChangedEventManager.RemoveListener(collection, this);
        }
    }

    public class GenericCollectionObserverBase<TEnumerable, TItem> : CollectionObserverBase where TEnumerable : IEnumerable<TItem>, INotifyCollectionChanged
    {
        public GenericCollectionObserverBase(TEnumerable collection) : base(collection)
        {
        }

        public new TEnumerable GetCollectionOrDefault()
        {
            var collectionUntypedObj = base.GetCollectionOrDefault();
            if (collectionUntypedObj == null) return default(TEnumerable);
            // The cast holds because the constructor only accepts a TEnumerable.
            return (TEnumerable)collectionUntypedObj;
        }
    }
}

// Stand-in for UniRx's ReactiveCollection<T>: a Collection<T> that reports removed items.
using System;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>
    /// Reports only removals; UniRx also reports adds, replaces, moves and resets.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        readonly Subject<CollectionRemoveEvent<T>> removed = new Subject<CollectionRemoveEvent<T>>();

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            removed.OnNext(new CollectionRemoveEvent<T>(index, item));
        }

        public EventStream<CollectionRemoveEvent<T>> ObserveRemove()
        {
            return new EventStream<CollectionRemoveEvent<T>>(removed.Subscribe);
        }
    }
}

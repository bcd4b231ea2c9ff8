// Stand-in for UniRx's CollectionRemoveEvent<T>: the index and item a ReactiveCollection removed.
namespace UniRx
{
    public struct CollectionRemoveEvent<T>
    {
        public CollectionRemoveEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; }
        public T Value { get; }
    }
}

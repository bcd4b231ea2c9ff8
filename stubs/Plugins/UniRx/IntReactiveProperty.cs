// Stand-in for UniRx's IntReactiveProperty (inspector-serializable ReactiveProperty<int>).
using System;

namespace UniRx
{
    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }

        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }
}

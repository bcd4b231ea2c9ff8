// Stand-in for UniRx's ReactiveProperty<T>: sends its current value on Subscribe, then only changed values.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [UnityEngine.SerializeField] T value;
        [NonSerialized] Subject<T> changed;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed?.OnNext(value);
            }
        }

        // As in UniRx: the current value goes out first, then the observer joins.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (changed ??= new Subject<T>()).Subscribe(observer);
        }

        // An instance method, so `using System; using UniRx;` never makes Subscribe(Action) ambiguous.
        public IDisposable Subscribe(Action<T> onNext) => Subscribe(Observer.Create(onNext));
    }
}

// Stand-in for the IObservable<T> that UniRx's AsObservable and ObserveRemove return. Subscribe(Action<T>) is an
// instance method so `using System; using UniRx;` together never makes an ambiguous extension call.
using System;
using System.Reactive;

namespace UniRx
{
    public class EventStream<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        internal EventStream(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);

        public IDisposable Subscribe(Action<T> onNext) => subscribe(Observer.Create(onNext));
    }
}

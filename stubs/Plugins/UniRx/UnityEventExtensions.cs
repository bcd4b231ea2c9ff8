// Stand-in for UniRx's UnityEventExtensions.AsObservable: each Invoke of the event sends one Unit.
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine.Events;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static EventStream<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return new EventStream<Unit>(observer =>
            {
                UnityAction call = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }
    }
}

// Stand-in for UniRx's DisposableExtensions.AddTo: the subscription is disposed when the component's GameObject is destroyed.
using System;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObjectComponent.GetComponent<ObservableDestroyTrigger>() ?? gameObjectComponent.gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }
}

// Stand-in for UniRx's ObservableDestroyTrigger: disposes what AddTo handed it when its GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly List<IDisposable> disposables = new List<IDisposable>();

        void OnDestroy()
        {
            foreach (var disposable in disposables)
                disposable.Dispose();
            disposables.Clear();
        }
    }
}

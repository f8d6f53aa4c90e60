// Stand-in for UniRx, which no registry serves: a button's clicks as an observable, handed on to
// System.Reactive (whose Subscribe(Action) lives in namespace System).
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using UnityEngine.UI;

namespace UniRx
{
    public static class ButtonExtensions
    {
        public static IObservable<System.Reactive.Unit> OnClickAsObservable(this Button _button)
        {
            return Observable.FromEvent(_call => _button.onClick.AddListener(_call), _call => _button.onClick.RemoveListener(_call), ImmediateScheduler.Instance);
        }
    }
}

namespace UniRx.Triggers
{
    class Unused
    {
    }
}

// Stand-in for UniRx (UniRx): a reactive value that tells its subscribers each new value, and text bindings for it.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private T _value;

        /// <summary>Setting a different value notifies every subscriber.</summary>
        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                foreach (var observer in _observers.ToArray())
                    observer.OnNext(value);
            }
        }

        /// <summary>A new subscriber hears the current value at once.</summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers.Add(observer);
            observer.OnNext(_value);
            return new Subscription(() => _observers.Remove(observer));
        }

        public override string ToString() => _value == null ? "null" : _value.ToString();

        private sealed class Subscription : IDisposable
        {
            private Action _dispose;
            public Subscription(Action dispose) { _dispose = dispose; }
            public void Dispose() { _dispose?.Invoke(); _dispose = null; }
        }
    }

    /// <summary>Subscriptions kept together so that they can be disposed at once.</summary>
    public class CompositeDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable disposable) => _disposables.Add(disposable);

        /// <summary>Disposes every subscription held; the set can take new ones afterwards.</summary>
        public void Clear()
        {
            foreach (var disposable in _disposables)
                disposable.Dispose();
            _disposables.Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }

    public static class ObservableExtensions
    {
        private sealed class ActionObserver<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;
            public ActionObserver(Action<T> onNext) { _onNext = onNext; }
            public void OnNext(T value) => _onNext(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new ActionObserver<T>(onNext));
    }

    public static class UnityUIComponentExtensions
    {
        /// <summary>Shows each value of the source in the text.</summary>
        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
            source.Subscribe(value => text.text = value.ToString());

        /// <summary>The same binding written from the text's side, as some of the game's files call it.</summary>
        public static IDisposable SubscribeToText<T>(this Text text, IObservable<T> source) =>
            source.SubscribeToText(text);
    }
}

// Stand-in for UniRx: the observable factories and operators the game calls (Empty, Where,
// AsObservable, Subscribe with an action).
using System;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Empty<T>()
        {
            return new AnonymousObservable<T>(observer =>
            {
                observer.OnCompleted();
                return new Subscription(null);
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            // A predicate that throws escapes from OnNext to whoever pushed the value in this
            // stub, unlike UniRx's Where, which catches it and passes it to the observer's
            // OnError.
            return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(
                x => { if (predicate(x)) observer.OnNext(x); }, observer.OnError, observer.OnCompleted)));
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return new AnonymousObservable<T>(source.Subscribe);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, e => { throw e; }, () => { }));
        }
    }

    internal class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> _subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            _subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return _subscribe(observer);
        }
    }

    internal class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;
        private readonly Action<Exception> _onError;
        private readonly Action _onCompleted;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            _onNext = onNext;
            _onError = onError;
            _onCompleted = onCompleted;
        }

        public void OnNext(T value) { _onNext(value); }
        public void OnError(Exception error) { _onError(error); }
        public void OnCompleted() { _onCompleted(); }
    }

    internal class Subscription : IDisposable
    {
        private Action _dispose;

        public Subscription(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            if (_dispose != null)
            {
                _dispose();
                _dispose = null;
            }
        }
    }
}

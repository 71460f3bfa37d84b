// Stand-in for UniRx: a property that tells its observers of each new value; a new observer
// first receives the current value.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private T _value;

        public ReactiveProperty()
            : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
            HasValue = true;
        }

        public bool HasValue { get; private set; }

        /// <summary>
        /// Setting the value it already holds tells no one.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                foreach (var observer in _observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers.Add(observer);
            observer.OnNext(_value);
            return new Subscription(() => _observers.Remove(observer));
        }

        public void Dispose()
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnCompleted();
            }
            _observers.Clear();
        }

        public override string ToString()
        {
            return _value == null ? "null" : _value.ToString();
        }
    }
}

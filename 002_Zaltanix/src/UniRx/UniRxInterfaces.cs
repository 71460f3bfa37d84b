/*
 * Declares the core reactive contracts. These cover a read-only property that is also an
 * observable of its value, and a scheduler with a clock and immediate or delayed actions. Optional
 * capabilities add long-running, periodic and queueing scheduling. Enums pick the main-thread
 * dispatch timing and name the notification kinds.
 */
using System;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IScheduler
    {
        DateTimeOffset Now { get; }
        IDisposable Schedule(Action action);
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    public interface ISchedulerLongRunning
    {
        IDisposable ScheduleLongRunning(Action<ICancelable> action);
    }

    public interface ISchedulerPeriodic
    {
        IDisposable SchedulePeriodic(TimeSpan period, Action action);
    }

    public interface ISchedulerQueueing
    {
        /// <summary>
        /// The state is passed through to the action as T, so callers can supply it without
        /// capturing it in a closure.
        /// </summary>
        void ScheduleQueueing<T>(ICancelable cancel, T state, Action<T> action);
    }

    public interface IStructuralComparable
    {
        int CompareTo(object other, System.Collections.IComparer comparer);
    }

    internal interface ITuple
    {
        string ToString();
    }

    public enum MainThreadDispatchType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
        GameObjectUpdate,
        LateUpdate,
        /// <summary>
        /// Marked obsolete, so any use of AfterUpdate raises a compiler warning.
        /// </summary>
        [Obsolete]
        AfterUpdate
    }

    public enum NotificationKind
    {
        OnNext,
        OnError,
        OnCompleted
    }
}

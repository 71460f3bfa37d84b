/*
 * Declares the result-selector delegates and internal callback contracts for operators that
 * combine three or four sources. The interfaces let each per-source observer report back to its
 * parent operator by source index: Publish or Dequeue when a value arrives, Fail on error, and
 * Done when that source completes.
 */
using System;

namespace UniRx.Operators
{
    public delegate TR CombineLatestFunc<T1, T2, T3, TR>(T1 arg1, T2 arg2, T3 arg3);
    public delegate TR CombineLatestFunc<T1, T2, T3, T4, TR>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

    internal interface ICombineLatestObservable
    {
        void Publish(int index);
        void Fail(Exception error);
        void Done(int index);
    }

    /// <summary>
    /// Takes a filter over the operator's own output type and returns a new observable of that same
    /// type.
    /// </summary>
    internal interface ISelect<TR>
    {
        IObservable<TR> CombinePredicate(Func<TR, bool> predicate);
    }

    internal interface IZipLatestObservable
    {
        void Publish(int index);
        void Fail(Exception error);
        void Done(int index);
    }

    internal interface IZipObservable
    {
        void Dequeue(int index);
        void Fail(Exception error);
        void Done(int index);
    }

    public delegate TR ZipFunc<T1, T2, T3, TR>(T1 arg1, T2 arg2, T3 arg3);
    public delegate TR ZipFunc<T1, T2, T3, T4, TR>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    public delegate TR ZipLatestFunc<T1, T2, T3, TR>(T1 arg1, T2 arg2, T3 arg3);
    public delegate TR ZipLatestFunc<T1, T2, T3, T4, TR>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}

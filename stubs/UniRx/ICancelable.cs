// Stand-in for UniRx: a disposable that tells whether it has been disposed.
using System;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }
}

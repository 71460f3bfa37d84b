// Stand-in for Zenject: the exception thrown for binding and injection errors.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message)
            : base(message)
        {
        }
    }
}

// Stand-in for the Emgu CV image library: base class of its disposable objects. Dispose may be
// called more than once; only the first call releases anything.
using System;

namespace Emgu.Util
{
    public abstract class DisposableObject : IDisposable
    {
        private bool disposed;

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            DisposeObject();
        }

        protected virtual void DisposeObject()
        {
        }
    }
}

/*
 * Base for classes that hold native resources. Dispose() calls the virtual Dispose(true), which
 * subclasses override, and then suppresses finalization; no finalizer is defined here.
 */
using System;

namespace AppletEngine
{
	public abstract class DisposableObject : IDisposable
	{
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        public virtual void Dispose(bool disposing)
		{
            ;// do nothing for now
		}

        #endregion
    
        #region Public Methods

        public bool IsNullPtr(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return true;    
            return false;
        }
        #endregion
    }
}

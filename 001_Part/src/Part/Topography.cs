/*
 * Holds an application handle and an AIS context and releases both through the standard dispose
 * pattern; Prepare does nothing.
 */
namespace Part
{
    using System;

    internal class Topography : IDisposable
    {
        private readonly AppHandle myapp;
        private readonly AisContext myAISContext;

        public void Prepare()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed first, and the finally still disposes the app handle if
                // that throws.
                try
                {
                    myAISContext.Dispose();
                }
                finally
                {
                    myapp.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

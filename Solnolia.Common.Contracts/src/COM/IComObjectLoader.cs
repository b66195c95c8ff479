/*
 * Contract for a disposable loader that can be initialized and handed a raw IUnknown pointer as
 * its COM sink.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.COM
{
    [ComVisible(false)]
    public interface IComObjectLoader : IDisposable
    {
        void Initialize();

        void SetComSink(IntPtr iUnknownSinkPtr);
    }
}

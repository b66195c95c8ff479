using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.JetViewSystem;
using System;
using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.JetComponentFactory.Base
{
    /// <summary>
    /// The base class of every object in the managed Solnolia.JetComponentFactory namespace.
    /// </summary>
    public class NativeComponents : IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NativeComponents()
        {
        }

        /// <summary>
        /// The dispose method called by the destructor or by the Dispose method.
        /// </summary>
        /// <param name="disposing">True -> called by the Dipose method. False called by the destructor.</param>
        /// <remarks>A overwritten method should call the base method of this class.</remarks>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // this method is defined in this class to allow other classes to override it but call the base class implementation too.
            if (disposing == true)
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Disposes all resources by calling the Dispose method with true as parameter.
        /// </summary>
        public void Dispose()
        {
            // The disposing path releases managed resources; suppressing finalization then
            // prevents a second, unmanaged-only pass.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns null when no component factory is available, so callers must check the result.
        /// </summary>
        public static ObjectPoolManager GetObjectPoolMgr()
        {
            ComponentFactory factory = null;
            factory = ComponentFactory.GetJetComponentFactory();

            return (factory != null) ? factory.GetObjectPoolManager() : null;
        }

        /// <summary>
        /// Returns null when no component factory is available, so callers must check the result.
        /// </summary>
        public static JvsAcceleratorTable GetAcceleratorTable()
        {
            ComponentFactory factory = null;
            factory = ComponentFactory.GetJetComponentFactory();

            return (factory != null) ? factory.GetAcceleratorTable() : null;
        }
    }
}

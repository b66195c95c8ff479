/*
 * Keeps one process-wide registry of ComObjectLoader instances in a synchronized collection so
 * they can be looked up by type. Loaders add themselves when constructed and remove themselves
 * when disposed, so the handler only creates the list and filters it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solnolia.Common.COM
{
	//Das ist ein normalleader, der stellt alle geladenen ComObjectLoader bereit.Keine Besonderheiten in Implementierung etc.
	public class ComObjectHandler
	{
		#region Singelton Member

		private static readonly object StaticGate = new object();

		private ComObjectHandler()
		{
			LoaderList = new SynchronizedCollection<ComObjectLoader>();
		}

		private static ComObjectHandler _instance;

		public static ComObjectHandler Instance
		{
			get
			{
				// The lock ensures that only one instance is created, even when several threads
				// read Instance before it exists.
				lock (StaticGate)
					return _instance ?? (_instance = new ComObjectHandler());
			}
		}

		#endregion

		public SynchronizedCollection<ComObjectLoader> LoaderList
		{
			get;
			private set;
		}

		public IEnumerable<TObjectLoaderType> GetLoader<TObjectLoaderType>() where TObjectLoaderType : ComObjectLoader
		{
			// OfType is lazy, so the live list is filtered each time the result is enumerated.
			return LoaderList.OfType<TObjectLoaderType>();
		}
	}
}

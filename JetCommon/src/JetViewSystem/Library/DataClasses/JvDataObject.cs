using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
	/// <summary>
	/// Container class for drag&amp;drop and copy&amp;paste for JetView Library Components
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class JvDataObject : IDisposable, IEquatable<JvDataObject>, ISerializable
	{
		public string[] SerializableData
		{
			get
			{
				// The path strings are built lazily from the components and cached. Later changes
				// to Components do not refresh this array.
				return _serializableData ?? (_serializableData = _components.Select(component => component.Path.GetFullPath()).ToArray());
			}
			private set
			{
				_serializableData = value;
			}
		}

		/// <summary>
		/// Determines if the lib components was cutted (moved to new place)
		/// </summary>
		public bool CuttedComponents { get; set; }

		/// <summary>
		/// Gets or sets the library components.
		/// </summary>
		/// <value>
		/// The components.
		/// </value>
		public List<JVLibComponent> Components
		{
			get
			{
				// After deserialization only the paths exist, so components are looked up by full
				// path on first access. Any lookup that returns null leaves a null entry in the
				// list.
				return _components ?? (_components = _serializableData.Select(LibraryManager.LibraryManager.FindComponent).ToList());
			}
			set
			{
				_components = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JvDataObject"/> class.
		/// </summary>
		public JvDataObject(){}

		/// <summary>
		/// Initializes a new instance of the <see cref="JvDataObject"/> class.
		/// </summary>
		/// <param name="info">The information.</param>
		/// <param name="context">The context.</param>
		protected JvDataObject(SerializationInfo info, StreamingContext context)
		{
			CuttedComponents = info.GetBoolean("IsCutted");
			// Components stay null here and are resolved on demand from these paths through the
			// Components getter.
			SerializableData = (string[])info.GetValue("SerializableData", typeof(string[]));
		}

		public void Dispose()
		{
			if(_disposed)
				return;
			_disposed = true;
			_components = null;
			SerializableData = null;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("IsCutted", CuttedComponents);
			// Reading SerializableData builds the path array from the components when it has not
			// been built yet, so live objects serialize as paths only.
			info.AddValue("SerializableData", SerializableData);
			info.SetType(GetType());
		}

		public bool Equals(JvDataObject other)
		{
			if (other == null)
				return false;
			if (CuttedComponents != other.CuttedComponents)
				return false;
			// Equality means the same cut flag and the same ordered sequence of full paths.
			// Component identity is not compared.
			return SerializableData.SequenceEqual(other.SerializableData);
		}

		[NonSerialized]
		private bool _disposed;

		private string[] _serializableData;
		[NonSerialized]
		private List<JVLibComponent> _components;
	}
}

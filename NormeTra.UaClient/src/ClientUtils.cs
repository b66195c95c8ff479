using NormeTra.UaBase;



namespace NormeTra.UaClient

{
	/// <summary>
	/// A class used to specify the behaviour of a browse operation.
	/// </summary>
	public class BrowseContext
	{
		/// <summary>
		/// Initializes the object with default values.
		/// </summary>
		public BrowseContext()
		{
			// Defaults browse forward along every reference type, subtypes included, returning all
			// result fields; the unset View, MaxReferencesToReturn and NodeClassMask stay zero or
			// null.
			this.BrowseDirection = BrowseDirection.Forward;
			this.ReferenceTypeId = ReferenceTypeIds.References;
			this.IncludeSubtypes = true;
			// The mask is stored as a plain uint, so the enum is cast once here; callers may OR in
			// or strip individual bits.
			this.ResultMask = (uint)BrowseResultMask.All;
		}
		#region Public Properties
		/// <summary>
		/// The view to use for the browse operation.
		/// </summary>
		public ViewDescription View { get; set; }

		/// <summary>
		/// The maximum number of references to return in the browse response.
		/// </summary>
		public uint MaxReferencesToReturn { get; set; }

		/// <summary>
		/// The direction to use when navigating between nodes.
		/// </summary>
		public BrowseDirection BrowseDirection { get; set; }

		/// <summary>
		/// The reference type to follow when navigating between nodes.
		/// </summary>
		public NodeId ReferenceTypeId { get; set; }

		/// <summary>
		/// Whether subtypes of the selected reference type should also be followed.
		/// </summary>
		public bool IncludeSubtypes { get; set; }

		/// <summary>
		/// A mask to filter the nodes to return.
		/// </summary>
		public uint NodeClassMask { get; set; }

		/// <summary>
		/// A mask that specifies what information to return for each node.
		/// </summary>
		public uint ResultMask { get; set; }
		#endregion
	}

	/// <summary>
	/// Utility functions used by the client.
	/// </summary>
	public class ClientUtils
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ClientUtils()
		{
		}
	}
}

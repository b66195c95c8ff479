/*
 * Describes an element's position in a tree as the list of its ancestors, ordered from root to
 * parent, plus the element itself. Path strings join the node names with a static delimiter.
 * Equality and hash codes are based on the full path string, so two paths whose nodes have the
 * same names compare equal even when the nodes are different objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Solnolia.Common.Components.TreePath
{
	public class TreePath<TType> : IEquatable<TreePath<TType>> where TType : class, INameable
	{
		#region static

		//Es gibt auch einen Grund, dass Empty nicht als Extension Method implementiert ist - Dann stürzt hier die Abfrage ab
		public static bool IsEmpty<TTreeType>(TreePath<TTreeType> path) where TTreeType : class, INameable
		{
			// A null path counts as empty; because the method is static, it still works where an
			// instance call on null would throw.
			return path == null ? true : path.Empty;
		}

		private bool Empty
		{
			get { return Path == null ? true : Path.Count() < 1; }
		}

		#region path delimiter

		public static string PathDelimiter //Ich möchte es auch zu Debuger get_set_Zwecken mal wieder als Property haben
		{
			get;set;
		}

		static TreePath()
		{
			PathDelimiter = @"."; //Derzeit fix (alt TreeView.PathSeparator)
		}

		#endregion

		#endregion

		#region CTor

		public TreePath()
		{
			Path = new List<TType>();
		}

		#endregion

		#region public Props

		#region Internal behaviour

		public void SetPath(IEnumerable<TType> path)
		{
			// The sequence is copied into a new list, so later changes to the caller's collection
			// do not change Path.
			Path = new List<TType>(path);
		}

		public void Clear()
		{
			Path = new List<TType>();
		}

		#endregion

		public IEnumerable<TType> Path
		{
			get; //Der Pfad existiert losgelöst vom Eelement
			private set;    
		}

		public IEnumerable<TType> RootlessPath
		{
			// Skips the first ancestor, which is the root.
			get { return Path.Skip(1); } //Rausparken des Root-Elements
		}

		public IEnumerable<TType> FullPath
		{
			get
			{
				foreach (var item in Path)
					yield return item;
				// Element is appended last, so FullPath equals Path while Element is null.
				if(Element != null)
					yield return Element;
			}
		}
		#endregion

		#region public Funcs

		public bool ContainsAncestor(TType element)
		{
			if (Path == null)
				return false;
			return Path.Contains(element); //Pfad wird via equal verglichen
		}

		public TAncestor GetTypedAncestor<TAncestor>() where TAncestor : class, TType
		{
			// Because Path runs from root to parent, LastOrDefault returns the nearest ancestor of
			// the requested type.
			return Path.LastOrDefault(item => item is TAncestor) as TAncestor;
		}

		public TType Element
		{
			get;
			set;
		}

		public TType Parent//das ist hier eher Convinience
		{
			get
			{
				return Path.LastOrDefault();
			}
		}

		public TType Root
		{
			// With no ancestors the element itself is the root; the result is null only if both
			// are missing.
			get { return Path.FirstOrDefault() ?? Element; }
		}

		public override string ToString()
		{
			return GetFullPath();
		}

		private static string GetPathName(IEnumerable<TType> path)
		{
			if (path == null)
				return string.Empty;

			var pathName = new StringBuilder(200);
			foreach (var ancestor in path)
			{
				pathName.Append(ancestor.Name);
				pathName.Append(PathDelimiter);
			}
			// Removes the trailing delimiter: names A and B build "A.B.", which is trimmed to
			// "A.B". An empty path yields an empty string.
			if (pathName.Length >= PathDelimiter.Length)
				pathName.Remove(pathName.Length-PathDelimiter.Length, PathDelimiter.Length);
			return pathName.ToString();
		}

		public string GetPath()
		{
			return GetPathName(Path);
		}

		public string GetFullPath()
		{
			return GetPathName(Element == null ? Path : FullPath);
		}

		public string GetRootlessPath()
		{
			return GetPathName(RootlessPath);
		}
		#endregion

		#region IEquatable<TreePath<TType>> Members

		public bool Equals(TreePath<TType> other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// Compares the ToString results, which are the full path names.
			return Equals(other.ToString(), ToString()); //Vergleich mittels Pfadnamen
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Requires an exact type match, so an instance of a subclass never equals a TreePath.
			if (obj.GetType() != typeof(TreePath<TType>))
				return false;
			return Equals((TreePath<TType>) obj);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		#endregion
	}
}

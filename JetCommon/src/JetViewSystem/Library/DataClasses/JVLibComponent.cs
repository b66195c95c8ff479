using System;
using System.Collections.Generic;
using Solnolia.Common.Components.TreePath;
using System.Drawing;
using System.Linq;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.ProductVersionInfo;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    /// <summary>
    /// This class share it common functions with content containted by Library-files (child of DataComponent class).
    /// </summary>
    public class JVLibComponent : INameable, IComponent, IEquatable<JVLibComponent>, IComparable<JVLibComponent>, IDisposable
    {
	    private static readonly object StaticSyncObject = new object();


	    /// <summary>
	    /// A null argument sorts first. Libraries sort before directories, directories before
	    /// controls, and any other type last. Within one rank, names are compared
	    /// case-insensitively using the Copy-aware comparer.
	    /// </summary>
	    public static int Compare(JVLibComponent first, JVLibComponent second)
	    {
		    if (first == null)
			    return -1;

		    if (second == null)
			    return 1;

		    if (ReferenceEquals(first, second))
			    return 0;

		    uint firstPriority = GetSortingPriority(first);
		    uint secondPriority = GetSortingPriority(second);
		    
		    if (firstPriority < secondPriority)
			    return -1;

		    if (firstPriority > secondPriority)
			    return 1;

		    // Equal name and path give 0 before the name compare, so the result stays consistent
		    // with Equals.
		    if (first.Equals(second))
			    return 0;

		    return Components.Comparer.CopyOfStringComparer.Compare(first.Name, second.Name, StringComparison.CurrentCultureIgnoreCase);
	    }


	    private static uint GetSortingPriority(JVLibComponent component)
		{
			if (component is JVLibControl)
				return 3;

			if (component is JVLibDirectory)
				return 1;

			if (component is Library)
				return 0;

			return 4;
		}
		/// <summary>
		/// Internal function that creates a non-initialized item of type JViewDataComponent that can be used for binary search.
		/// </summary>
		/// <param name="parent">Name of the parent element.</param>
		/// <param name="name">Name of the new element.</param>
		/// <param name="childType">Determines the type of the new element.</param>
		/// <returns>Returns initialized JViewDataComponent.</returns>
		internal static JVLibComponent CreateSearchItem(JVLibComposite parent, string name, Type childType)
        {
            if (!childType.IsSubclassOf(typeof(JVLibComponent)))
                return null;
            // The child type needs a parameterless constructor. The instance only carries a name
            // and the parent's path, so it is usable only as a BinarySearch key.
            if (!(Activator.CreateInstance(childType) is JVLibComponent child))
                return null;
            child._name = name;

            child.Path.SetPath(parent.Path.FullPath.ToArray());
            return child;
        }

        protected bool _isModified = true;

        /// <summary>
        /// Generates a new unique Id for the component, generates a new date for "created" and adds all constructor parameters.
        /// and it is mandatory for a library component that it is not null.
        /// </summary>
        protected JVLibComponent()
        {
            // Each new instance gets a fresh Id and a creation time. Clones receive a new Id as
            // well, because CopyMembersFrom copies the creation time but not the Id.
            _id = Guid.NewGuid();
            _name = string.Empty;
            _controlCreated = DateTime.Now;
            // The path must be set before keyword handling, because SetPath adds the names of the
            // path elements to the default keywords.
            SetPath(new TreePath<JVLibComponent>() { Element = this });
            _author = string.Empty;
            _company = string.Empty;
            _description = string.Empty;
            _productInfo = ProductInfo.Current.Clone();

            // The type's Description attribute, for example "Control" or "Directory", is always
            // kept as a default keyword.
            _defaultKeywords = new HashSet<string>
            {
                this.ToDescription()
            };
            _userKeywords = new HashSet<string>();
        }

        public virtual void Dispose()
        {
            if(Disposed)
                return;

            Disposed = true;

            Clear();
        }

	    internal virtual void Clear()
	    {
		    _defaultKeywords = new HashSet<string> {this.ToDescription()};
		    _userKeywords = new HashSet<string>();
	    }
        
	    /// <summary>
	    /// Returns a new non referenced object with a complete copy of all members (deep copy)
	    /// </summary>
	    /// <returns></returns>
	    public virtual JVLibComponent Clone()
	    {
		    /* Shallow copy the component itself, assuming that the sub-class has an parameterless constructor */
		    if (!(Activator.CreateInstance(GetType()) is JVLibComponent copy)) 
			    return null;

		    /* Deep copy shared data from base class with all sub-classes */
		    if (!copy.CopyMembersFrom(this)) 
			    return null;
		    
		    return copy;
	    }

	    /// <summary>
	    /// Copy from other all member variables that can be shared from base class JVLibComponent
	    /// to all derived classes.
	    /// </summary>
	    /// <param name="other"></param>
	    /// <returns></returns>
	    internal virtual bool CopyMembersFrom(JVLibComponent other)
		{
			lock (Gate)
			{
				if (other == null)
					return false;

				// The disposed flag is copied too, so a clone of a disposed component is itself
				// marked disposed. Picture and Id are not copied.
				Disposed = other.Disposed;
				Name = other.Name;
				ControlCreated = other.ControlCreated;
				Author = other.Author;
				Company = other.Company;
				Description = other.Description;
				ProductInfo = other.ProductInfo.Clone();
				_userKeywords = new HashSet<string>(other.UserKeywords);
				_isModified = true;
				return true;
			}
	    }

	    protected bool Disposed { get; private set; }
	   
        /// <summary>
        /// Flag that indicates that the user has made changes since the code was last written to the file.
        /// </summary>
        public virtual bool IsModified
        {
            get
            {
				return _isModified;
            }
            set
            {
				lock(Gate)
				{
                    _isModified = value;
                    // A true value spreads up to every ancestor. A false value stays local at this
                    // level.
                    if (_isModified && Parent != null)
                        Parent.IsModified = true;
				}
            }
        }

		private Guid _id;
        /// <summary>
        /// Returns a unique Identification for this content/control.
		/// The JetView-Software generates it automatically when a new element is created.
        /// </summary>
		public Guid Id 
		{
			get
			{
				return _id;
			}
			internal set
			{
				lock(Gate)
				{
					if(!_id.Equals(value))
					{
						_id = value;
						IsModified = true;
						if(Parent != null)
							Parent.NeedSorting = true;
					}
				}
			}
		}

        private string _name;
        /// <summary>
        /// Content name - displayed in the tree view.
        /// </summary>
        public virtual string Name
        {
            get
            {
				return _name;
            }
            set
            {
				lock(Gate)
				{
					if(!string.Equals(_name, value))
					{
						// The old name is removed from the default keywords before the new one is
						// added. A null name is stored as empty and is not added as a keyword.
						_defaultKeywords.Remove(_name);
						if(value == null)
							_name = string.Empty;
						else
						{
							_defaultKeywords.Add(value);
							_name = value;
						}
						IsModified = true;
						// The name decides the sort position, so the parent's child list must be
						// re-sorted before its next binary search.
						if(Parent != null)
							Parent.NeedSorting = true;
					}
				}
            }
        }

	    private Image _picture;
        /// <summary>
        /// Picture that is shown in the navigation tree or Bitmap is loaded.
        /// </summary>
        public virtual Image Picture
        {
            get
            {
				return _picture;
            }
            set
            {
				lock(Gate)
				{
					if(Equals(_picture, value))
						return;

					_picture = value;
					IsModified = true;
				}
            }
        }

        private DateTime _controlCreated;
        /// <summary>
        /// Returns Datetime when the first entry was created.
        /// </summary>
        public DateTime ControlCreated
        {
            get
            {
				return _controlCreated;
            }
			internal set
			{
				lock(Gate)
				{
					if(!_controlCreated.Equals(value))
					{
						_controlCreated = value;
						IsModified = true;
						if(Parent != null)
							Parent.NeedSorting = true;
					}
				}
            }
        }

        private TreePath<JVLibComponent> _path;
        /// <summary>
        /// The absolute path (parent library to the this content) of the content and its parents. (always till root).
        /// </summary>
        public TreePath<JVLibComponent> Path
        {
            get
            {
                return _path;
            }
        }

        private void SetPath(TreePath<JVLibComponent> newPath)
        {
            // remove old keywords
            if(!TreePath<JVLibComponent>.IsEmpty(_path))
                _path.FullPath.Select(comp => comp.Name).Execute(name => _defaultKeywords.Remove(name));

            _path = newPath;

            // create new keywords
            if (!TreePath<JVLibComponent>.IsEmpty(_path))
                _path.FullPath.Select(comp => comp.Name).Execute(name => _defaultKeywords.Add(name));
        }

        /// <summary>
        /// Determines the path to the this (root) library component. Function must be called when the path (or component inside the path) has changed.
        /// </summary>
        public virtual void RecreatePath()

        {
	        // operations on library object itself (must be done first):
			lock(Gate)
			{
		        TreePath<JVLibComponent> newPath = new TreePath<JVLibComponent>() { Element = this };
		        if (Parent != null)
			        newPath.SetPath(Parent.Path.FullPath.ToArray());
		        // When the path is unchanged nothing happens, which stops repeated recursive calls
		        // from marking the tree modified.
		        if (newPath.Equals(Path)) return;

				SetPath(newPath);
				IsModified = true;
			}
        }

        private string _author;
        /// <summary>
        /// Author of the content module.
        /// </summary>
        public string Author
        {
            get
            {
				return _author;
            }
            set
            {
				lock(Gate)
				{
					if(!string.Equals(_author, value))
					{
						_defaultKeywords.Remove(_author);
						if(value == null)
							_author = string.Empty;
						else
						{
							_defaultKeywords.Add(value);
							_author = value;
						}
						IsModified = true;
					}
				}
            }
        }

        private string _company;
        /// <summary>
        /// Company of the content module.
        /// </summary>
        public string Company
        {
            get
            {
				return _company;
            }
            set
            {
				lock(Gate)
				{
					if(!string.Equals(_company, value))
					{
						_defaultKeywords.Remove(_company);
						if(value == null)
							_company = string.Empty;
						else
						{
							_defaultKeywords.Add(value);
							_company = value;
						}
						IsModified = true;
					}
				}
            }
        }

        private string _description;
        /// <summary>
        /// Description of the content.
        /// </summary>
        public string Description
        {
            get
            {
				return _description;
            }
            set
            {
				lock(Gate)
				{
					_description = value;
					IsModified = true;
				}
            }
        }

	    private ProductInfo _productInfo;
        /// <summary>
        /// The version information of the product that has created this library item.
        /// </summary>
        public ProductInfo ProductInfo
        {
            get
            {
				return _productInfo;
            }
			internal set
			{
				lock(Gate)
				{
					// The first assignment only adds a keyword. A null value here would throw at
					// GetProductVersionString.
					if(_productInfo == null)
					{
						_productInfo = value;
						_defaultKeywords.Add(value.GetProductVersionString(3));
						IsModified = true;
						return;
					}

					if(!_productInfo.Equals(value))
					{
						_defaultKeywords.Remove(_productInfo.GetProductVersionString(3));
						// A null replacement removes the old version keyword but keeps the old
						// ProductInfo object.
						if(value != null)
						{
							_productInfo = value;
							_defaultKeywords.Add(value.GetProductVersionString(3));
						}
						IsModified = true;
					}
				}
			}
        }

        protected HashSet<string> _defaultKeywords;
	    public IEnumerable<string> DefaultKeywords
	    {
		    get
		    {
			    lock (Gate)
			    {
				    return _defaultKeywords;
			    }
		    }
	    }

	    protected HashSet<string> _userKeywords;
        public IEnumerable<string> UserKeywords
        {
            get
            {
				lock(Gate)
					return _userKeywords;
            }
			set
			{
				lock(Gate)
				{
					_userKeywords = new HashSet<string>(value);
					IsModified = true;
				}
			}
        }

	    public bool ContainsKeyword(string value)
	    {
		    lock (Gate)
		    {
				return _defaultKeywords.Contains(value) || _userKeywords.Contains(value);
		    }
	    }

	    /// <summary>
	    /// Unlike the other keyword members, this one takes no lock and does not set IsModified.
	    /// </summary>
	    public bool AddUserKeyword(string keyword)
	    {
		    return _userKeywords.Add(keyword);
	    }

	    public Library Library 
	    {	
			get
			{
				return Path == null ? null : Path.Root as Library;
			}
		}

        /// <summary>
        /// Returns the parent content module and set the parent module and (RecreatePath's) its path to this.
        /// </summary>
        public JVLibComposite Parent 
		{
			get
			{
				return Path == null ? null : Path.Parent as JVLibComposite;
			}
			set
			{
				lock(Gate)
				{
					// This only rebuilds this element's path. It does not insert into or remove
					// from the parent's Children; that is done through InsertChild and
					// RemoveChild.
					var newPath = new TreePath<JVLibComponent>() { Element = this };
		            if (value != null)
			            newPath.SetPath(value.Path.FullPath.ToArray());
					SetPath(newPath);
					IsModified = true;
				}
			}
		}

	    public bool Equals(JVLibComponent other)
	    {
		    if (other == null) return false;
		    if (ReferenceEquals(this, other)) return true;
		    return Equals(other._name, _name) && Equals(other._path, _path);
	    }

	    public override bool Equals(object obj)
	    {
		    if (obj == null) return false;
		    if (ReferenceEquals(this, obj)) return true;
		    // Any JVLibComponent, including subclasses, is compared through the typed Equals.
		    if (!(obj is JVLibComponent)) return false;
		    return Equals((JVLibComponent)obj);
	    }

	    public override int GetHashCode()
	    {
		    unchecked
		    {
			    return ((_name != null ? _name.GetHashCode() : 0) * 397) ^ (_path != null ? _path.GetHashCode() : 0);
		    }
	    }

		public int CompareTo(JVLibComponent other)
		{
			return Compare(this, other);
		}

		public override string ToString()
		{
			return Path.GetFullPath();
		}

	    /// <summary>
	    /// Returns number of JvS objects in control
	    /// </summary>
	    /// <returns></returns>
	    public virtual int CountJvsObjects(int maxDataObjects)
	    {
		    return -1;
	    }

	    public bool IsDescendantOfComponent(JVLibComposite ancestor)
	    {
		    return Path.ContainsAncestor(ancestor);
	    }

	    public virtual object Gate
	    {
		    get
		    {
			    // All components in one library share that library's lock. Components outside any
			    // library share a single static lock.
			    return Library != null ? Library.Gate : StaticSyncObject;
		    }
	    }
	}
}

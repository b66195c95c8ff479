using System;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common.Components.Comparer;
using Solnolia.Common.Components.NamedItem;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
	/// <summary>
	/// Class representing the definition of a trigger item or activation criterium.
	/// </summary>
    [Serializable]
    [ComVisible(false)]
    public class TriggerComparer : IEquatable<TriggerComparer>
    {
		internal TriggerComparer()
		{ }

		/// <summary>
		/// Standard constructor
		/// </summary>
		/// <param name="type">The type of trigger: Equals, NotEquals, Greater, GreaterOrEquals, Smaller, SmallerOrEquals, EnterRange, LeaveRange.</param>
		/// <param name="compareNoCase">Indicator wether value comparing should be case sensitive if values are SDT_STRING.</param>
        public TriggerComparer(TriggerComparerType type, bool compareNoCase)
        {
			Type = type;
			CompareNoCase = compareNoCase;
        }

		internal TriggerComparer Clone()
		{
			var clone = new TriggerComparer();
			clone.Type = Type;
			clone.CompareNoCase = CompareNoCase;
			return clone;
		}

		#region Props and Methods

		/// <inheritdoc />
		public bool Equals(TriggerComparer other)
		{
			if (other == null)
			{
				return false;
			}

			// Reference check
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (Equals(other.Type, Type))
			{
				return other.CompareNoCase.Equals(CompareNoCase);
			}

			return false;
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			// Reference check
			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Type checks
			if (obj.GetType() != typeof (TriggerComparer))
			{
				return false;
			}

			return Equals((TriggerComparer) obj);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			unchecked
			{
				// Uses the same two fields as Equals; 397 is a prime multiplier that spreads Type
				// before the XOR with the flag.
				return (Type.GetHashCode()*397) ^ (CompareNoCase.GetHashCode());
			}
		}

		/// <summary>
		/// Gets or sets the type of comparison used by the trigger.
		/// </summary>
		public TriggerComparerType Type { get; set; }

		/// <summary>
		/// Indicator, whether <see cref="TriggerComparerType"/> is or one of the enter or leave range comparisons. 
		/// If true, additional field RangeStartValue and RangeEndValue are in use for alarming.
		/// </summary>
		public bool IsRangeComparer
		{
			get { return Type == TriggerComparerType.EnterRange || Type == TriggerComparerType.LeaveRange; }
		}

		/// <summary>
		/// Gets or sets wether the value comparing should ignore case if values are SDT_STRING.
		/// </summary>
		public bool CompareNoCase { get; set; }

		/// <summary>
		/// Gets or sets wether the value comparing should be case sensitive if values are SDT_STRING.
		/// </summary>
		public bool CaseSensitiveComparing
		{
			get { return !CompareNoCase; }
			set { CompareNoCase = !value; }
		}

		internal static TriggerComparer CreateFromXml(XmlNode myNode)
		{
			// Type check
			if (!myNode.Name.Equals("Comparer", StringComparison.OrdinalIgnoreCase))
			{
				// A wrong element name throws, but a node of the right name that is not an element
				// returns null instead.
				throw new NotSupportedException("NodeType: " + myNode.Name);
			}

			var comparer = new TriggerComparer();
			var xmlElement = myNode as XmlElement;

			if (xmlElement == null)
			{
				return null;
			}

			String attributeName = xmlElement.GetAttribute("Type", xmlElement.NamespaceURI);
			// A missing or unreadable attribute falls back to Equals.
			comparer.Type = JVConvert.ConvertTo(attributeName, TriggerComparerType.Equals);

			attributeName = xmlElement.GetAttribute("CompareNoCase", xmlElement.NamespaceURI);
			// Defaults to ignoring case when the attribute is missing, although the flag is
			// written as an integer string.
			comparer.CompareNoCase = JVConvert.ConvertTo(attributeName, true);

			return comparer;
		}

		internal void CreateXmlNode(XmlNode parentNode)
		{
			if (parentNode == null || parentNode.OwnerDocument == null)
			{
				throw new ArgumentNullException("parentNode");
			}

			// create own xml snippet and attached it to parent (own node)
			var xmlElement = parentNode.OwnerDocument.CreateElement("Comparer");
			parentNode.AppendChild(xmlElement);

			// Written in the form CreateFromXml reads back, so the two must change together.
			xmlElement.SetAttribute("Type", Type.ToValueString());
			xmlElement.SetAttribute("CompareNoCase", CompareNoCase.ToIntegerString());
		}

		/// <summary>
		/// Checks the range bounds.
		/// <para>If lowerBound is smaller than upperBound returns true.</para>
		/// <para>If lowerBound is not smaller than upperBound returns false.</para>
		/// <para>If bounds are not comparable, returns null.</para>
		/// </summary>
		/// <param name="lowerBound">The lower bound.</param>
		/// <param name="upperBound">The upper bound.</param>
		/// <returns>If lowerBound is smaller than upperBound returns true;
		/// If lowerBound is not smaller than upperBound returns false;
		/// If bounds are not comparable, returns null</returns>
		public bool? CheckRangeBounds(ValueItem lowerBound, ValueItem upperBound)
		{
			bool? result = null;
			var vc = new ValueComparer { CompareNoCase = CompareNoCase };

			if (vc.CanCompare(lowerBound, upperBound))
			{
				// Equal bounds give false: the lower bound must be strictly smaller.
				result = (vc.Compare(lowerBound, upperBound) < 0);
			}

			return result;
		}

		/// <summary>
		/// Compares if the given value is in range of the given range. Also returns null, if an error occurs.
		/// </summary>
		/// <param name="value">The value to test.</param>
		/// <param name="lowerBound">The lower range.</param>
		/// <param name="upperBound">The upper range.</param>
		/// <returns>true, if value matches the given range; false, value does not mach the given range; null, bounds are not compatible</returns>
		public bool? IsInRange(
			ValueItem value, 
			ValueItem lowerBound, 
			ValueItem upperBound)
		{
			bool? result = null;
			var vc = new ValueComparer { CompareNoCase = CompareNoCase };

			// Returns null if either bound cannot be compared with the value.
			if (vc.CanCompare(value, lowerBound) && vc.CanCompare(value, upperBound))
			{
				int lowerComparissonResult = vc.Compare(value, lowerBound);
				int upperComparissonResult = vc.Compare(value, upperBound);

				// Both bounds are inclusive: with bounds 10 and 20, the values 10 and 20 both
				// count as in range.
				result = lowerComparissonResult >= 0 && upperComparissonResult <= 0;
			}

			return result;
		}

		/// <summary>
		/// Compares both values with the currently set comparer type
		/// </summary>
		/// <param name="first">The first value to compare.</param>
		/// <param name="second">The second value to compare.</param>
		/// <returns>True if the operation matches, otherwise false.</returns>
		public bool Match(
			ValueItem first,
			ValueItem second)
		{
			var vc = new ValueComparer { CompareNoCase = CompareNoCase };

			// Values that cannot be compared always give false, whatever the type, so NotEquals
			// also gives false for them.
			if (vc.CanCompare(first, second))
			{
				var comparrisonResult = vc.Compare(first, second);

				switch (Type)
				{
					case TriggerComparerType.Equals:
						return comparrisonResult == 0;

					case TriggerComparerType.NotEquals:
						return comparrisonResult != 0;

					case TriggerComparerType.Greater:
						return comparrisonResult > 0;

					case TriggerComparerType.GreaterOrEquals:
						return comparrisonResult >= 0;

					case TriggerComparerType.Smaller:
						return comparrisonResult < 0;

					case TriggerComparerType.SmallerOrEquals:
						return comparrisonResult <= 0;

                    // Range types never match here; they need the bounds and are handled through
                    // IsInRange.
                    case TriggerComparerType.EnterRange:
                        return false;

                    case TriggerComparerType.LeaveRange:
                        return false;

                    default:
						return false;
				}
			}

			return false;
		}
		#endregion
	}
}

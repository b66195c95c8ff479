/*
 * Reads and writes the value a node control shows, taken either from a property of the node's Tag
 * found by DataPropertyName through TypeDescriptor, or, in VirtualMode, from the ValueNeeded and
 * ValuePushed handlers. Edited values pass through ConvertValue so that editor text can be stored
 * into typed properties. Every write asks the parent tree to redraw the node.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// A node control showing a value: the DataPropertyName property of the node's Tag, or, in
	/// VirtualMode, whatever ValueNeeded supplies (and ValuePushed stores).
	/// </summary>
	[ComVisible(false)]
	public abstract class BindableControl : NodeControl
	{
		[DefaultValue(false)]
		public bool VirtualMode { get; set; }

		[DefaultValue("")]
		public string DataPropertyName { get; set; } = string.Empty;

		[DefaultValue(false)]
		public bool IncrementalSearchEnabled { get; set; }

		public event EventHandler<NodeControlValueEventArgs> ValueNeeded;
		public event EventHandler<NodeControlValueEventArgs> ValuePushed;

		public virtual object GetValue(TreeNodeAdv node)
		{
			// A null node yields null without asking handlers.
			if (node == null)
				return null;
			if (VirtualMode)
			{
				NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
				ValueNeeded?.Invoke(this, args);
				// In VirtualMode the Tag is never read; with no handler attached, the freshly
				// created arguments' Value is returned unchanged.
				return args.Value;
			}
			PropertyDescriptor property = GetProperty(node);
			return property != null ? property.GetValue(node.Tag) : null;
		}

		public virtual void SetValue(TreeNodeAdv node, object value)
		{
			if (node == null)
				return;
			if (VirtualMode)
			{
				NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
				args.Value = value;
				ValuePushed?.Invoke(this, args);
			}
			else
			{
				PropertyDescriptor property = GetProperty(node);
				// A missing or read-only property makes the write a silent no-op, including the
				// redraw.
				if (property == null || property.IsReadOnly)
					return;
				property.SetValue(node.Tag, ConvertValue(value, property));
			}
			// The redraw runs after the virtual push too, whether or not a ValuePushed handler is
			// attached.
			Parent?.RedrawNode(node);
		}

		private PropertyDescriptor GetProperty(TreeNodeAdv node)
		{
			// No Tag or an empty DataPropertyName means there is no bound property.
			if (node.Tag == null || string.IsNullOrEmpty(DataPropertyName))
				return null;
			return TypeDescriptor.GetProperties(node.Tag)[DataPropertyName];
		}

		/// <summary>
		/// Brings an edited value (mostly the editor's text) to the type of the property; null
		/// stays null.
		/// </summary>
		private static object ConvertValue(object value, PropertyDescriptor property)
		{
			// Nullable<T> properties are handled by their inner type. For an int? property, values
			// are compared against int.
			Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (value is string text)
			{
				// Empty text clears a nullable property. For int?, "" becomes null, while "42"
				// reaches the converter below and becomes 42.
				if (text.Length == 0 && Nullable.GetUnderlyingType(property.PropertyType) != null)
					return null;
				if (property.Converter != null && property.Converter.CanConvertFrom(typeof(string)))
					return property.Converter.ConvertFromString(text);
			}
			// Enums are left out here and go on to the type-converter path below. Example: true
			// for a string property becomes "True".
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
				return Convert.ChangeType(value, type);
			TypeConverter converter = TypeDescriptor.GetConverter(value);
			if (converter.CanConvertTo(type))
				return converter.ConvertTo(value, type);
			// If nothing converts the value, it is passed on as it is, and the property setter
			// decides.
			return value;
		}
	}
}

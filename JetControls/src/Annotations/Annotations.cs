/*
 * Declares attribute types that only carry metadata. None of them acts at run time beyond storing
 * constructor arguments, plus the value-based equality of LocalizationRequiredAttribute.
 * AspMvcPartialViewAttribute and AspMvcViewAttribute derive from PathReferenceAttribute, so a
 * lookup for that base type also matches them. The attributes also mark each other: UsedImplicitly
 * on properties, MeansImplicitUse on PublicAPIAttribute, and BaseTypeRequired on its own class.
 */
using System;

namespace Solnolia.Controls.Annotations
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// Only a constructor sets this value, so it cannot change after the attribute is built.
		/// </summary>
		[UsedImplicitly]
		public bool Required { get; private set; }

		/// <summary>
		/// Passes true, so a bare [LocalizationRequired] means the same as
		/// [LocalizationRequired(true)].
		/// </summary>
		public LocalizationRequiredAttribute()
			: this(true)
		{
		}

		public LocalizationRequiredAttribute(bool required)
		{
			Required = required;
		}

		/// <summary>
		/// Equality depends only on Required. A null argument or any other type gives false, and
		/// new LocalizationRequiredAttribute().Equals(new LocalizationRequiredAttribute(true)) is
		/// true.
		/// </summary>
		public override bool Equals(object obj)
		{
			LocalizationRequiredAttribute localizationRequiredAttribute = obj as LocalizationRequiredAttribute;
			return localizationRequiredAttribute != null && localizationRequiredAttribute.Required == Required;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		[UsedImplicitly]
		public string FormatParameterName { get; private set; }

		/// <summary>
		/// The name is stored as given and is never checked against the method's real parameters.
		/// </summary>
		public StringFormatMethodAttribute(string formatParameterName)
		{
			FormatParameterName = formatParameterName;
		}
	}
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{
	}
	/// <summary>
	/// AllowMultiple is true because each instance holds a single type. Several base types are
	/// required by repeating the attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		public Type[] BaseTypes { get; private set; }

		public BaseTypeRequiredAttribute(Type baseType)
		{
			// Always builds a one-element array, even when baseType is null.
			BaseTypes = new Type[1] { baseType };
		}
	}
	[MeansImplicitUse]
	public sealed class PublicAPIAttribute : Attribute
	{
		public PublicAPIAttribute()
		{
		}

		/// <summary>
		/// The comment argument is dropped, because no property keeps it.
		/// </summary>
		public PublicAPIAttribute(string comment)
		{
		}
	}
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	public sealed class InstantHandleAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public sealed class PureAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcMasterAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcModelTypeAttribute : Attribute
	{
	}
	/// <summary>
	/// This class's own AttributeUsage replaces the Parameter-only usage it would inherit from
	/// PathReferenceAttribute, so it may also be placed on methods.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
	{
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class AspMvcSupressViewErrorAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcDisplayTemplateAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcEditorTemplateAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcViewAttribute : PathReferenceAttribute
	{
	}
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class AspMvcActionSelectorAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
	public sealed class RazorSectionAttribute : Attribute
	{
	}
	/// <summary>
	/// Marks a member that is used without a visible caller (reflection, designer, COM).
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class UsedImplicitlyAttribute : Attribute
	{
	}

	/// <summary>
	/// Placed on an attribute: everything marked with that attribute counts as used implicitly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class MeansImplicitUseAttribute : Attribute
	{
	}

	/// <summary>
	/// The marked parameter or member holds a path.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class PathReferenceAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks the method that raises PropertyChanged with the name of the changed property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
	}
}

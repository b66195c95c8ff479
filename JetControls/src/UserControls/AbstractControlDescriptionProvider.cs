using System;
using System.ComponentModel;

namespace Solnolia.Controls.UserControls
{
    /// <summary>
    /// Lets the forms designer treat the abstract control TAbstract as its concrete base TBase, so
    /// that derived controls can be designed.
    /// </summary>
    public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
    {
        public AbstractControlDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(TAbstract)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            return objectType == typeof(TAbstract) ? typeof(TBase) : base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            return base.CreateInstance(provider, objectType == typeof(TAbstract) ? typeof(TBase) : objectType, argTypes, args);
        }
    }
}

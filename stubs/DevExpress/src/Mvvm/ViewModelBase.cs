// Stand-in for the DevExpress UI library (Mvvm): a view-model base that notifies property changes
// and exposes each [Command] method as a bindable "<Method>Command" property.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DevExpress.Mvvm.DataAnnotations;

namespace DevExpress.Mvvm
{
    public abstract class ViewModelBase : INotifyPropertyChanged, ICustomTypeDescriptor
    {
        private Dictionary<string, ICommand> commands;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void RaisePropertyChangedInternal(string propertyName) => RaisePropertyChanged(propertyName);

        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> expression)
        {
            return SetProperty(ref storage, value, ((MemberExpression)expression.Body).Member.Name);
        }

        /// <summary>The command bound as "<paramref name="method"/>.Name + Command"; made once per view model.</summary>
        internal ICommand GetCommand(MethodInfo method)
        {
            if (commands == null)
                commands = new Dictionary<string, ICommand>();
            if (!commands.TryGetValue(method.Name, out var command))
            {
                bool withParameter = method.GetParameters().Length == 1;
                // No can-execute delegate is given, so the command is always executable in this
                // stub. DevExpress uses a matching Can<Method> method when the view model has one.
                command = new DelegateCommand<object>(p => method.Invoke(this, withParameter ? new[] { p } : null));
                commands.Add(method.Name, command);
            }
            return command;
        }

        private PropertyDescriptorCollection AddCommandProperties(PropertyDescriptorCollection properties)
        {
            var commandProperties = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.GetCustomAttribute<CommandAttribute>() != null && m.GetParameters().Length <= 1)
                .Select(m => (PropertyDescriptor)new CommandPropertyDescriptor(m));
            return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>().Concat(commandProperties).ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => AddCommandProperties(TypeDescriptor.GetProperties(this, true));
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => AddCommandProperties(TypeDescriptor.GetProperties(this, attributes, true));
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;

        private sealed class CommandPropertyDescriptor : PropertyDescriptor
        {
            private readonly MethodInfo method;

            public CommandPropertyDescriptor(MethodInfo method) : base(method.Name + "Command", null)
            {
                this.method = method;
            }

            public override Type ComponentType => method.DeclaringType;
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(ICommand);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((ViewModelBase)component).GetCommand(method);
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}

// Stand-in for the DevExpress UI library (Mvvm.POCO): makes view models through a generated subclass
// whose overridable property setters raise PropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DevExpress.Mvvm.POCO.Proxies")]

namespace DevExpress.Mvvm.POCO
{
    public static class ViewModelSource
    {
        private static readonly Dictionary<Type, Type> proxies = new Dictionary<Type, Type>();
        private static ModuleBuilder module;

        /// <summary>Runs the constructor call of <paramref name="constructor"/> on the notifying subclass of T.</summary>
        public static T Create<T>(Expression<Func<T>> constructor) where T : class
        {
            // A sealed T, or a body that is not a constructor call, falls through to running the
            // expression as it is, which gives a plain, non-notifying instance. DevExpress throws
            // in both cases.
            if (constructor.Body is NewExpression newExpression && !typeof(T).IsSealed)
            {
                var proxyType = GetProxyType(typeof(T));
                var parameterTypes = newExpression.Constructor.GetParameters().Select(p => p.ParameterType).ToArray();
                var arguments = newExpression.Arguments
                    .Select(a => Expression.Lambda<Func<object>>(Expression.Convert(a, typeof(object))).Compile()())
                    .ToArray();
                return (T)proxyType.GetConstructor(parameterTypes).Invoke(arguments);
            }
            return constructor.Compile()();
        }

        private static Type GetProxyType(Type type)
        {
            lock (proxies)
            {
                if (proxies.TryGetValue(type, out var proxy))
                    return proxy;
                if (module == null)
                    module = AppDomain.CurrentDomain
                        .DefineDynamicAssembly(new AssemblyName("DevExpress.Mvvm.POCO.Proxies"), AssemblyBuilderAccess.Run)
                        .DefineDynamicModule("Proxies");

                bool notifies = typeof(INotifyPropertyChanged).IsAssignableFrom(type);
                var builder = module.DefineType("POCO." + type.Name + "_" + proxies.Count,
                    TypeAttributes.Public | TypeAttributes.Class, type,
                    notifies ? Type.EmptyTypes : new[] { typeof(INotifyPropertyChanged) });

                foreach (var ctor in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                             .Where(c => c.IsPublic || c.IsFamily || c.IsFamilyOrAssembly))
                {
                    var parameters = ctor.GetParameters().Select(p => p.ParameterType).ToArray();
                    var il = builder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameters).GetILGenerator();
                    for (int i = 0; i <= parameters.Length; i++)
                        il.Emit(OpCodes.Ldarg, i);
                    il.Emit(OpCodes.Call, ctor);
                    il.Emit(OpCodes.Ret);
                }

                var raise = typeof(POCOViewModelExtensions).GetMethod(nameof(POCOViewModelExtensions.RaisePropertyChangedCore),
                    BindingFlags.NonPublic | BindingFlags.Static);
                // Only property setters are overridden. DevExpress proxies also expose a Command
                // property for each public method, and these proxies have none.
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var setter = property.GetSetMethod();
                    if (setter == null || !setter.IsVirtual || setter.IsFinal || property.GetIndexParameters().Length > 0)
                        continue;
                    var method = builder.DefineMethod(setter.Name,
                        MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName,
                        typeof(void), new[] { property.PropertyType });
                    var il = method.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldarg_1);
                    // The base setter runs and PropertyChanged is raised on every set, even when
                    // the value is unchanged. DevExpress proxies raise it only for a changed value
                    // and also call any matching On<Property>Changed method.
                    il.Emit(OpCodes.Call, setter);
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldstr, property.Name);
                    il.Emit(OpCodes.Call, raise);
                    il.Emit(OpCodes.Ret);
                    builder.DefineMethodOverride(method, setter);
                }

                if (!notifies)
                {
                    var evt = typeof(INotifyPropertyChanged).GetEvent(nameof(INotifyPropertyChanged.PropertyChanged));
                    AddAccessor(builder, evt.GetAddMethod(), nameof(POCOViewModelExtensions.AddHandler));
                    AddAccessor(builder, evt.GetRemoveMethod(), nameof(POCOViewModelExtensions.RemoveHandler));
                }

                proxy = builder.CreateType();
                proxies.Add(type, proxy);
                return proxy;
            }
        }

        private static void AddAccessor(TypeBuilder builder, MethodInfo interfaceMethod, string helperName)
        {
            var method = builder.DefineMethod(interfaceMethod.Name,
                MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Final,
                typeof(void), new[] { typeof(PropertyChangedEventHandler) });
            var il = method.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, typeof(POCOViewModelExtensions).GetMethod(helperName, BindingFlags.NonPublic | BindingFlags.Static));
            il.Emit(OpCodes.Ret);
            builder.DefineMethodOverride(method, interfaceMethod);
        }
    }

    public static class POCOViewModelExtensions
    {
        private static readonly ConditionalWeakTable<object, Handlers> handlers = new ConditionalWeakTable<object, Handlers>();

        private sealed class Handlers
        {
            public PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>Raises PropertyChanged for the property that <paramref name="property"/> reads.</summary>
        public static void RaisePropertyChanged<T, TProperty>(this T viewModel, Expression<Func<T, TProperty>> property)
        {
            RaisePropertyChangedCore(viewModel, ((MemberExpression)property.Body).Member.Name);
        }

        internal static void RaisePropertyChangedCore(object viewModel, string propertyName)
        {
            if (viewModel is ViewModelBase viewModelBase)
                viewModelBase.RaisePropertyChangedInternal(propertyName);
            else if (handlers.TryGetValue(viewModel, out var h))
                h.PropertyChanged?.Invoke(viewModel, new PropertyChangedEventArgs(propertyName));
        }

        internal static void AddHandler(object viewModel, PropertyChangedEventHandler handler)
        {
            var h = handlers.GetOrCreateValue(viewModel);
            h.PropertyChanged += handler;
        }

        internal static void RemoveHandler(object viewModel, PropertyChangedEventHandler handler)
        {
            if (handlers.TryGetValue(viewModel, out var h))
                h.PropertyChanged -= handler;
        }
    }
}

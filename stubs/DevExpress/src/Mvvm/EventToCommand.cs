// Stand-in for the DevExpress UI library (Mvvm.UI): runs a command when an event of the element fires.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Mvvm.UI
{
    public class EventToCommand : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null));

        private EventInfo hookedEvent;
        private Delegate handler;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string EventName { get; set; }

        /// <summary>When true the event's arguments are the command parameter, otherwise null is.</summary>
        public bool PassEventArgsToCommand { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            hookedEvent = AssociatedObject.GetType().GetEvent(EventName);
            if (hookedEvent == null)
                throw new ArgumentException("No event " + EventName + " on " + AssociatedObject.GetType().Name);
            handler = Delegate.CreateDelegate(hookedEvent.EventHandlerType, this,
                typeof(EventToCommand).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            hookedEvent.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            hookedEvent?.RemoveEventHandler(AssociatedObject, handler);
            hookedEvent = null;
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // Without PassEventArgsToCommand the command always gets null, because this stub has
            // no CommandParameter property, unlike the DevExpress EventToCommand, which passes
            // that property's value.
            var parameter = PassEventArgsToCommand ? e : null;
            var command = Command;
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}

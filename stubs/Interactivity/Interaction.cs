// Stand-in for the Blend interactivity assembly (no served package has it): the attached
// Interaction.Triggers, EventTrigger and InvokeCommandAction that XAML names under
// http://schemas.microsoft.com/expression/2010/interactivity.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "Interactivity")]

namespace Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's triggers, made on first use; XAML adds to this collection.</summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    public class TriggerCollection : FreezableCollection<EventTrigger>
    {
        private readonly DependencyObject host;

        public TriggerCollection(DependencyObject host)
        {
            this.host = host;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                // Only triggers added to the collection are hooked, and a removed trigger stays
                // hooked to the host; Blend's TriggerCollection detaches triggers that are
                // removed.
                if (e.NewItems != null)
                    foreach (EventTrigger trigger in e.NewItems)
                        trigger.Attach(this.host);
            };
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection(host);
        }
    }

    [ContentProperty("Actions")]
    public class EventTrigger : Freezable
    {
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(FreezableCollection<InvokeCommandAction>), typeof(EventTrigger));

        /// <summary>
        /// A plain property that defaults to null, so Attach fails unless XAML sets it; in Blend,
        /// EventName is a bindable dependency property that defaults to "Loaded".
        /// </summary>
        public string EventName { get; set; }

        public FreezableCollection<InvokeCommandAction> Actions
        {
            get
            {
                FreezableCollection<InvokeCommandAction> actions = (FreezableCollection<InvokeCommandAction>)GetValue(ActionsProperty);
                if (actions == null)
                {
                    actions = new FreezableCollection<InvokeCommandAction>();
                    SetValue(ActionsProperty, actions);
                }
                return actions;
            }
        }

        /// <summary>Hooks the named event of the host so that it runs the actions.</summary>
        public void Attach(DependencyObject host)
        {
            EventInfo info = host.GetType().GetEvent(EventName);
            if (info == null)
                throw new ArgumentException("No event " + EventName + " on " + host.GetType().Name);
            MethodInfo handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            info.AddEventHandler(host, Delegate.CreateDelegate(info.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (InvokeCommandAction action in Actions)
                action.Invoke(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public class InvokeCommandAction : Freezable
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public void Invoke(EventArgs e)
        {
            object parameter = CommandParameter;
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }
}

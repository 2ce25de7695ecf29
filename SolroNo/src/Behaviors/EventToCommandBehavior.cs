/*
 * Connects a view event to a command without code-behind. On attach it finds the event named by
 * EventName through reflection, builds a delegate to OnEvent of that event's handler type and adds
 * it to the view; on detach it removes that same delegate. The behavior's binding context tracks
 * the view's, so Command and EventArgsConverter can bind to the view model. EventName is read only
 * at attach time, so changing it later does not move the handler.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using SolroNo.Helpers;
using Xamarin.Forms;

namespace SolroNo.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName, with the event
    /// args (passed through EventArgsConverter when one is set) as the command parameter.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableHelper.CreateProperty<string>(nameof(EventName), mode: BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty =
            BindableHelper.CreateProperty<ICommand>(nameof(Command), mode: BindingMode.OneWay);

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableHelper.CreateProperty<IValueConverter>(nameof(EventArgsConverter), mode: BindingMode.OneWay);

        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        /// <summary>
        /// A behavior doesn't inherit the view's binding context, so it follows the view's to let
        /// Command bind to the page's view model.
        /// </summary>
        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // Fails at attach with an ArgumentException naming the view type when the view has no
            // such event, for example when EventName is misspelt.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
            // OnEvent takes both arguments as object, so this one private method can be bound to
            // the handler type of whichever event is named.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent))
                .CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removal needs the exact delegate added in OnAttachedTo, which is why eventInfo and
            // handler are kept in fields.
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        void OnEvent(object sender, object eventArgs)
        {
            // The converter gets target type object, no parameter and the current UI culture; with
            // no converter set, the raw event args reach the command.
            var parameter = EventArgsConverter == null
                ? eventArgs
                : EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);

            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}

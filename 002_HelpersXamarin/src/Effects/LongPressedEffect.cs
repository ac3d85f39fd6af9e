/*
 * Routing effect for long-press and tap handling, which Xamarin.Forms resolves to a platform
 * effect by the id given to the base constructor. Views carry a command and its parameter through
 * two attached properties, read back by GetCommand and GetCommandParameter. InvokeLongPressed and
 * InvokeTapped raise the matching handlers on request.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Helpers.Xamarin.Effects
{
    /// <summary>
    /// Uses native gesture recognizer: <see href="https://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/effects/gestures/#Long_Click" />
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        /// <summary>
        /// Bindable property for attaching to a <see cref="VisualElement"/>
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        /// <summary>
        /// Bindable property for attaching to a <see cref="VisualElement"/>
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        /// <summary>
        /// The tapped event handler, raised by InvokeTapped.
        /// </summary>
        public event EventHandler<EventArgs>? Tapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Helpers.Xamarin.Effects.LongPressedEffect"/> class.
        /// </summary>
        public LongPressedEffect() : base("ELLARIO.LongPressedEffect")
        {
        }

        /// <summary>
        /// The long pressed event handler.
        /// </summary>
        public event EventHandler<EventArgs>? LongPressed;

        /// <summary>
        /// Passes the caller's sender and args through unchanged, and does nothing when no handler
        /// is subscribed.
        /// </summary>
        public void InvokeLongPressed(object? sender, EventArgs e) => LongPressed?.Invoke(sender, e);

        public void InvokeTapped(object? sender, EventArgs e) => Tapped?.Invoke(sender, e);

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command.</returns>
        /// <param name="view">View.</param>
        public static ICommand GetCommand(BindableObject view)
        {
            // Returns null when no command was attached, since null is the property's default.
            return (ICommand) view.GetValue(CommandProperty);
        }

        /// <summary>
        /// Gets the command parameter.
        /// </summary>
        /// <returns>The command parameter.</returns>
        /// <param name="view">View.</param>
        public static object GetCommandParameter(BindableObject view)
        {
            // Null unless a parameter was attached to the view.
            return view.GetValue(CommandParameterProperty);
        }
    }
}

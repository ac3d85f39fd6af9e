/*
 * Android side of the LongPressedEffect, registered under the name ELLARIO.LongPressedEffect. On
 * attach it hooks click and long-click listeners on the native control, or on the container when
 * the element has no control. A long click executes the element's command with its parameter and
 * then raises the shared effect's long-pressed event. A plain click raises its tapped event. The
 * _attached flag keeps the handlers from being added or removed twice.
 */
using System;
using System.Linq;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("ELLARIO")]
[assembly: ExportEffect(typeof(Helpers.Android.Effects.AndroidLongPressedEffect), "LongPressedEffect")]

namespace Helpers.Android.Effects
{
    public class AndroidLongPressedEffect : PlatformEffect
    {
        private bool _attached;

        public static new void Initialize()
        {
        }

        protected override void OnAttached()
        {
            if (!_attached)
            {
                // Elements without a native control, such as layouts, get the listeners on their
                // container view instead.
                if (Control == null)
                {
                    Container.LongClickable = true;
                    Container.LongClick += Control_LongClick;
                    Container.Clickable = true;
                    Container.Click += Control_Click;
                }
                else
                {
                    Control.LongClickable = true;
                    Control.LongClick += Control_LongClick;
                    Control.Clickable = true;
                    Control.Click += Control_Click;
                }

                _attached = true;
            }
        }

        private void Control_LongClick(object sender, global::Android.Views.View.LongClickEventArgs args)
        {
            Tests.LogStream.WriteLine("Invoking long click command");
            // The command and its parameter are read from attached properties on the element, and
            // a missing command is skipped.
            var command = Xamarin.Effects.LongPressedEffect.GetCommand(Element);
            command?.Execute(Xamarin.Effects.LongPressedEffect.GetCommandParameter(Element));

            // Only the first LongPressedEffect attached to the element receives the event.
            var effect = Element.Effects.FirstOrDefault(e => e is Xamarin.Effects.LongPressedEffect);
            (effect as Xamarin.Effects.LongPressedEffect)?.InvokeLongPressed(Element, EventArgs.Empty);
        }

        private void Control_Click(object sender, EventArgs args)
        {
            Tests.LogStream.WriteLine("Invoking click command");
            var effect = Element.Effects.FirstOrDefault(e => e is Xamarin.Effects.LongPressedEffect);
            (effect as Xamarin.Effects.LongPressedEffect)?.InvokeTapped(Element, EventArgs.Empty);
        }

        protected override void OnDetached()
        {
            if (_attached)
            {
                // Handlers are removed from the same view they were added to, chosen by the same
                // test on whether Control is null.
                if (Control == null)
                {
                    Container.LongClickable = true;
                    Container.LongClick -= Control_LongClick;
                    Container.Click -= Control_Click;
                }
                else
                {
                    Control.LongClickable = true;
                    Control.LongClick -= Control_LongClick;
                    Control.Click -= Control_Click;
                }
                _attached = false;
            }
        }
    }
}

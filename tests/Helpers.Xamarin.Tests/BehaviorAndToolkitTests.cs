/*
 * Checks RadioBehavior's static groups, where radios attached to views are grouped by name, along
 * with two converters, ColorReference, TranslateExtension and the font scale helper. Radio groups
 * and the OnChecked event are static, so each radio test uses its own group name to keep state
 * from other tests out.
 */
using System.ComponentModel;
using System.Globalization;
using Helpers.Xamarin.Behavious;
using Helpers.Xamarin.Converters;
using Helpers.Xamarin.i18n;
using Helpers.Xamarin.Toolkit;
using Helpers.Xamarin.Utilities;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xunit;

namespace Helpers.Xamarin.Tests
{
    public class RadioBehaviorTests
    {
        public RadioBehaviorTests()
        {
            Forms.Init();
        }

        private static RadioBehavior Radio(string group, bool isDefault = false, View view = null)
        {
            var radio = new RadioBehavior { IsDefault = isDefault };
            radio.SetValue(RadioBehavior.GroupNameProperty, group);
            (view ?? new ContentView()).Behaviors.Add(radio);
            return radio;
        }

        [Fact]
        public void CheckingOneUnchecksTheOthersOfItsGroup()
        {
            var first = Radio("tip", isDefault: true);
            var second = Radio("tip");
            var other = Radio("tax");
            string checkedGroup = null;
            // This handler stays subscribed after the test, because the event is static.
            RadioBehavior.OnChecked += g => checkedGroup = g;

            // Checking a radio in "tax" does not touch "tip". CheckDefault then checks the
            // IsDefault radio of "tip".
            other.IsChecked = true;
            RadioBehavior.CheckDefault("tip");
            Assert.True(first.IsChecked);
            second.IsChecked = true;

            Assert.False(first.IsChecked);
            Assert.True(other.IsChecked);
            Assert.Same(second, RadioBehavior.GetChecked("tip"));
            // Group members come back in the order they were attached. An unknown group returns
            // null, not an empty list.
            Assert.Equal(new[] { first, second }, RadioBehavior.GetGroup("tip"));
            Assert.Null(RadioBehavior.GetGroup("none"));
            Assert.Equal("tip", checkedGroup);

            // UnCheckAllTemporary clears the group, but it keeps track of the last checked radio
            // so CheckLastChecked can check it again.
            RadioBehavior.UnCheckAllTemporary("tip");
            Assert.Null(RadioBehavior.GetChecked("tip"));
            RadioBehavior.CheckLastChecked("tip");
            Assert.True(second.IsChecked);
        }

        [Fact]
        public void DetachedRadioLeavesItsGroup()
        {
            var view = new ContentView();
            var detached = Radio("page", isDefault: true, view: view);
            detached.IsChecked = true;
            // Removing the behavior takes the radio out of its group, so CheckDefault only sees
            // the radio that is still attached.
            view.Behaviors.Remove(detached);
            var shown = Radio("page", isDefault: true);

            RadioBehavior.CheckDefault("page");

            Assert.True(shown.IsChecked);
            Assert.Equal(new[] { shown }, RadioBehavior.GetGroup("page"));
        }

        [Fact]
        public void TapChecksOnlyWhenReactOnTap()
        {
            var view = new ContentView();
            var radio = Radio("tap", view: view);
            // Attaching the radio adds a TapGestureRecognizer as the view's first recognizer.
            var tap = (TapGestureRecognizer)view.GestureRecognizers[0];

            tap.SendTapped(view);
            Assert.False(radio.IsChecked);
            radio.SetValue(RadioBehavior.ReactOnTapProperty, true);
            tap.SendTapped(view);

            Assert.True(radio.IsChecked);
        }

        [Fact]
        public void CheckVisibilityKeepsRadiosOfHiddenListItems()
        {
            var hiddenItem = new ListViewItem { Visibility = false, Content = new ContentView() };
            var shownItem = new ListViewItem { Content = new ContentView() };
            var hidden = Radio("list", view: (View)hiddenItem.Content);
            var shown = Radio("list", view: (View)shownItem.Content);
            hidden.SetValue(RadioBehavior.CheckVisibilityProperty, true);
            shown.SetValue(RadioBehavior.CheckVisibilityProperty, true);
            hidden.IsChecked = true;
            // Checking the radio in the shown item leaves the radio in the hidden item checked.
            shown.IsChecked = true;

            Assert.True(hidden.IsChecked);
            hidden.IsChecked = false;
            // Checking the hidden radio again still unchecks the shown one.
            hidden.IsChecked = true;
            Assert.False(shown.IsChecked);
        }
    }

    public class ToolkitTests
    {
        public ToolkitTests()
        {
            Forms.Init();
        }

        [Fact]
        public void ConvertersMapTheirValues()
        {
            var timesPlus = new ValueTimesPlusParameterConverter();
            var zero = new ZeroToBoolConverter();

            // Both conversions take a comma-separated parameter. With no parameter, the result is
            // 0.
            Assert.Equal(25.0, timesPlus.Convert(10, typeof(double), "2,5", CultureInfo.InvariantCulture));
            Assert.Equal(13.0, timesPlus.Convert(8.0, typeof(double), "2,1,6", CultureInfo.InvariantCulture));
            Assert.Equal(0.0, timesPlus.Convert(8.0, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, zero.Convert(0, typeof(bool), null, CultureInfo.InvariantCulture));
            // A false parameter, given either as a bool or as the string "False", turns the result
            // around: 3 gives true and 0 gives false.
            Assert.Equal(true, zero.Convert(3, typeof(bool), false, CultureInfo.InvariantCulture));
            Assert.Equal(false, zero.Convert(0, typeof(bool), "False", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ColorReferenceRaisesItsChange()
        {
            var reference = new ColorReference();
            string changed = null;
            reference.PropertyChanged += (s, e) => changed = e.PropertyName;

            reference.Color = Color.Green;

            Assert.Equal(nameof(ColorReference.Color), changed);
        }

        [Fact]
        public void TranslateExtensionLooksUpTheCurrentCulture()
        {
            // The culture is thread-wide for the test, so it is saved and then restored in
            // finally, even when an assert fails.
            var saved = CultureInfo.CurrentCulture;
            TranslateExtension.Init(typeof(Strings));
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("Gesamt", new TranslateExtension { Text = "Total" }.ProvideValue(null));
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal("Total", new TranslateExtension { Text = "Total" }.ProvideValue(null));
                // A text with no translation is returned unchanged, and a null text gives an empty
                // string.
                Assert.Equal("Missing", new TranslateExtension { Text = "Missing" }.ProvideValue(null));
                Assert.Equal("", new TranslateExtension { Text = null }.ProvideValue(null));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void FontScaleFollowsTheCaptionSizeButNotBelowOne()
        {
            Stubs.Forms.DesktopPlatform.FontScale = 1.5;
            Assert.Equal(1.5, new Accessibility().GetFontScaleFactor());
            Stubs.Forms.DesktopPlatform.FontScale = 0.5;
            // A scale below 1 is raised to 1. The reset afterwards keeps later tests at the
            // default scale.
            Assert.Equal(1, new Accessibility().GetFontScaleFactor());
            Stubs.Forms.DesktopPlatform.FontScale = 1;
        }
    }
}

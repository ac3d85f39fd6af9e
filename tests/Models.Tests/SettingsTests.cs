/*
 * Tests the change notices of Settings and PersistentState. While IncludeTaxInTip is set,
 * DefaultTaxPercent reads as 0. PersistentState starts from fixed defaults and raises
 * PropertyChanged only for values that differ from the ones it holds.
 */
using System.Collections.Generic;
using Xunit;

namespace Models.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DefaultTaxPercentIsMaskedWhileTaxIsInTheTip()
        {
            var settings = new Settings { DefaultTaxPercent = 8 };
            var changed = new List<string>();
            settings.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            settings.IncludeTaxInTip = true;
            Assert.Equal(0m, settings.DefaultTaxPercent);
            // This write happens while the value is masked: it raises no notice, and the value
            // shows again once IncludeTaxInTip is cleared.
            settings.DefaultTaxPercent = 8;
            settings.IncludeTaxInTip = false;

            Assert.Equal(8m, settings.DefaultTaxPercent);
            // Each toggle raises IncludeTaxInTip and then DefaultTaxPercent, and the masked write
            // adds nothing.
            Assert.Equal(new[] { "IncludeTaxInTip", "DefaultTaxPercent", "IncludeTaxInTip", "DefaultTaxPercent" }, changed);
        }

        [Fact]
        public void PersistentStateStartsWithItsDefaultsAndNotifiesRealChanges()
        {
            var state = new PersistentState();
            var changed = new List<string>();
            state.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The test expects no notice from this write, as for a value the state already holds.
            state.SettingsThemeIsExpanded = true;
            state.CurrentHint = 3;

            Assert.Equal(125.43m, state.RoundingRulesExample);
            Assert.Equal(string.Empty, state.DisplayedHints);
            // Each instance gets its own InstanceId.
            Assert.NotEqual(new PersistentState().InstanceId, state.InstanceId);
            Assert.Equal(new[] { "CurrentHint" }, changed);
        }
    }
}

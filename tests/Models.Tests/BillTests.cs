/*
 * Checks the arithmetic and life cycle of Bill against the Settings built by NewSettings: EUR with
 * 2 decimals, 19% tax, 10% tip, percents kept to 1 decimal, and 3 persons. Setting one amount
 * makes the bill derive the others. Values that were set directly stay fixed and are listed in
 * FixedState. Both test classes share the "Bills" collection, so xUnit runs them one after another
 * and the static InstanceCounter is not changed by a parallel test.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Models.Tests
{
    [Collection("Bills")]
    public class BillTests
    {
        /// <summary>
        /// The persons count is a parameter so that the zero-person test can reuse the same
        /// defaults.
        /// </summary>
        internal static Settings NewSettings(int persons = 3)
        {
            return new Settings
            {
                DefaultCurrency = "EUR",
                DefaultCurrencyDecimalPartLength = 2,
                DecimalPartLengthTaxPercent = 1,
                DecimalPartLengthTipPercent = 1,
                DefaultTaxPercent = 19,
                DefaultTipPercent = 10,
                DefaultNumberOfPersons = persons
            };
        }

        [Fact]
        public void BillWithTaxGivesTaxTipTotalAndShare()
        {
            var bill = new Bill(NewSettings());
            // At 19%, 119 gives 119 / 1.19 = 100 net and 19 tax. The 10% tip on the net is 10, the
            // total is 129, and 129 / 3 = 43 per person.
            bill.BillWithTax = 119;

            Assert.Equal(100m, bill.BillWithoutTax);
            Assert.Equal(19m, bill.Tax);
            Assert.Equal(10m, bill.Tip);
            Assert.Equal(129m, bill.Total);
            Assert.Equal(43m, bill.EqualPerPerson);
        }

        [Fact]
        public void BillWithoutTaxGivesTaxAndBillWithTax()
        {
            var bill = new Bill(NewSettings());
            // A net of 50 x 19% gives 9.5 tax and a gross of 59.5, while TaxPercent stays at its
            // default of 19.
            bill.BillWithoutTax = 50;

            Assert.Equal(9.5m, bill.Tax);
            Assert.Equal(59.5m, bill.BillWithTax);
            Assert.Equal(19m, bill.TaxPercent);
        }

        [Fact]
        public void FixedValueIsKeptWhileTheRestIsRecalculated()
        {
            var bill = new Bill(NewSettings());
            bill.BillWithTax = 119;
            // With Total fixed at 140, the next change to BillWithTax moves the tip instead of the
            // total.
            bill.Total = 140;
            // Net is 107.1 / 1.19 = 90 and the tip is 140 - 107.1 = 32.9. Then 32.9 / 90 =
            // 36.55...%, kept to one place as 36.6.
            bill.BillWithTax = 107.1m;

            Assert.Equal(140m, bill.Total);
            Assert.Equal(32.9m, bill.Tip);
            Assert.Equal(36.6m, bill.TipPercent);
            // The test expects these three names in this order.
            Assert.Equal(new List<string> { "TaxPercent", "Total", "BillWithTax" }, bill.FixedState);

            // Setting the share makes it the fixed value in place of Total: 50 x 3 = 150, so the
            // tip is 150 - 107.1 = 42.9.
            bill.EqualPerPerson = 50;
            Assert.Equal(150m, bill.Total);
            Assert.Equal(42.9m, bill.Tip);
            Assert.False(bill.TotalIsFixed);

            // With the tip set, the total is 107.1 + 12.9 = 120, and 120 / 3 = 40 each.
            bill.Tip = 12.9m;
            Assert.Equal(120m, bill.Total);
            Assert.Equal(40m, bill.EqualPerPerson);
        }

        [Fact]
        public void TaxFixedBesideTaxPercentGivesTheNet()
        {
            var bill = new Bill(NewSettings());
            // A tax of 19 at 19% gives a net of 19 / 0.19 = 100 and a gross of 119. The gross is
            // derived here, so it is not marked fixed.
            bill.Tax = 19;

            Assert.Equal(100m, bill.BillWithoutTax);
            Assert.Equal(119m, bill.BillWithTax);
            Assert.False(bill.BillWithTaxIsFixed);

            // At 0% the tax is 0, and the test expects BillWithTax to become 0 as well.
            bill.TaxPercent = 0;
            Assert.Equal(0m, bill.Tax);
            Assert.Equal(0m, bill.BillWithTax);
        }

        [Fact]
        public void RoundingFollowsCurrencyAndPercentDecimalPlaces()
        {
            var bill = new Bill(NewSettings());
            // 100 / 1.19 = 84.0336 rounds to 84.03, so the tax is 15.97. The tip of 8.403 rounds
            // to 8.40, the total is 108.40, and 108.40 / 3 = 36.133 gives 36.13.
            bill.BillWithTax = 100;

            Assert.Equal(84.03m, bill.BillWithoutTax);
            Assert.Equal(15.97m, bill.Tax);
            Assert.Equal(8.4m, bill.Tip);
            Assert.Equal(36.13m, bill.EqualPerPerson);

            bill.Tip = 10;
            // 10 / 84.03 = 11.90%, kept to one decimal.
            Assert.Equal(11.9m, bill.TipPercent);

            // With no currency decimals the total is 100 + 10 = 110, and 110 / 3 = 36.67 rounds to
            // 37.
            bill.CurrencyDecimalPartLength = 0;
            Assert.Equal(110m, bill.Total);
            Assert.Equal(37m, bill.EqualPerPerson);
        }

        [Fact]
        public void ZeroPersonsGiveNoShare()
        {
            // With zero persons there is nothing to divide the total into, and the test expects
            // EqualPerPerson to be null rather than a number.
            var bill = new Bill(NewSettings(persons: 0));
            bill.BillWithTax = 119;

            Assert.Equal(129m, bill.Total);
            Assert.Null(bill.EqualPerPerson);
        }

        [Fact]
        public void ZeroBaseLeavesTheTipPercentUndefined()
        {
            var bill = new Bill(NewSettings());
            // A tip alone has no net to be a percent of, so TipPercent is null and the total is
            // just the tip.
            bill.Tip = 5;

            Assert.Null(bill.TipPercent);
            Assert.Equal(5m, bill.Total);
        }

        [Fact]
        public void FailedCalculationClearsTheBill()
        {
            var bill = new Bill(NewSettings());
            // A total of decimal.MaxValue plus a tip lies beyond the decimal range. The test
            // expects this failed calculation to reset the bill to 0 and leave it clear.
            bill.BillWithTax = decimal.MaxValue;

            Assert.Equal(0m, bill.BillWithTax);
            Assert.True(bill.IsClear);
        }
    }

    [Collection("Bills")]
    public class BillLifeCycleTests
    {
        [Fact]
        public void NewBillTakesTheDefaultsAndIsClear()
        {
            // A new bill takes currency, percents and persons from the settings and counts as
            // clear.
            var bill = new Bill(BillTests.NewSettings());

            Assert.Equal("EUR", bill.Currency);
            Assert.Equal(19m, bill.TaxPercent);
            Assert.Equal(10m, bill.TipPercent);
            Assert.Equal(3, bill.NumberOfPersons);
            Assert.True(bill.IsClear);

            // A note alone is enough to make the bill no longer clear, and ClearAll resets the
            // note to an empty string.
            bill.Note = "lunch";
            Assert.False(bill.IsClear);
            bill.ClearAll();
            Assert.True(bill.IsClear);
            Assert.Equal(string.Empty, bill.Note);
        }

        [Fact]
        public void CopyFromTakesTheValuesAsCustomDated()
        {
            var settings = BillTests.NewSettings();
            var source = new Bill(settings) { Id = "1", Note = "dinner" };
            source.BillWithTax = 119;
            // CopyFrom must carry over this explicit date and mark it as custom.
            source.ModificationDate = new DateTimeOffset(2024, 5, 1, 0, 0, 0, TimeSpan.Zero);
            var copy = new Bill(settings);
            var changed = new List<string>();
            // Records the notices raised by CopyFrom, so the test can check that Total is
            // announced.
            copy.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            copy.CopyFrom(source);

            Assert.Equal(129m, copy.Total);
            Assert.Equal("dinner", copy.Note);
            Assert.Equal(source.ModificationDate, copy.ModificationDate);
            Assert.True(copy.CustomModificationDate);
            Assert.False(copy.IsClear);
            Assert.Contains(nameof(Bill.Total), changed);
        }

        [Fact]
        public void SettingsChangeRecalculatesALiveBill()
        {
            var settings = BillTests.NewSettings();
            var bill = new Bill(settings);
            bill.BillWithTax = 119;

            // The settings object is shared, so a change to it reaches a live bill. Tax drops to
            // 0% and the 10% tip is taken on the gross of 119, giving 11.9.
            settings.IncludeTaxInTip = true;

            Assert.Equal(0m, bill.TaxPercent);
            Assert.Equal(11.9m, bill.Tip);
            Assert.True(bill.IsTaxIncludedInTip);
        }

        [Fact]
        public void SettingsChangeLeavesANotEditableBill()
        {
            var settings = BillTests.NewSettings();
            var bill = new Bill(settings);
            bill.BillWithTax = 119;
            // A bill that is not editable keeps its 19% and its tip of 10 when the same setting
            // changes.
            bill.IsEditable = false;

            settings.IncludeTaxInTip = true;

            Assert.Equal(19m, bill.TaxPercent);
            Assert.Equal(10m, bill.Tip);
        }

        [Fact]
        public void DisposeUnhooksTheBillAndCountsItDown()
        {
            var settings = BillTests.NewSettings();
            // Collecting and waiting for finalizers first lets pending finalizers of earlier
            // objects run before the static counter is read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            var before = Bill.InstanceCounter;
            var bill = new Bill(settings);
            bill.BillWithTax = 119;
            Assert.Equal(before + 1, Bill.InstanceCounter);

            // After Dispose the counter is back to where it started, and the bill no longer
            // follows the settings: its tip stays at 10.
            bill.Dispose();
            settings.IncludeTaxInTip = true;

            Assert.Equal(before, Bill.InstanceCounter);
            Assert.Equal(10m, bill.Tip);
        }
    }
}

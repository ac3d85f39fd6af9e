/*
 * Keeps the eight linked amounts of a bill consistent with each other as the user edits any one of
 * them: the amount without tax, the tax, the tax rate, the amount with tax, the tip, the tip rate,
 * the total and the share per person. Each edit through a setter records that property as fixed in
 * FixedState, and then Recalculate derives the other values, first for the tax group and then for
 * the tip group. It then rounds them and raises notifications for whatever moved. The tax group
 * keeps its two most recently fixed names and the tip group keeps one, so fixed entries act as
 * inputs and all other values are outputs. ClearAll and CopyFrom write fields directly with
 * recalculation switched off, restore the default fixes, and then announce changes through a
 * before/after snapshot.
 */
using Helpers;
using Helpers.Tests;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Models
{
    /// <summary>
    /// Overrides OnPropertyChanged and adds its own SetProperty, so every tracked change can also
    /// update the fixed state, trigger recalculation, stamp the modification date and refresh
    /// IsClear.
    /// </summary>
    public class Bill : ModelBase, IBill
    {
        /// <summary>
        /// Counts live instances. The constructor raises it, and Dispose or the finalizer lowers
        /// it. Dispose suppresses finalization, so the finalizer's decrement runs only for bills
        /// that were never disposed.
        /// </summary>
        public static int InstanceCounter;
        #region BasicModel

        /// <summary>
        /// Backing fields for the amounts. Recalculate, ClearAll and CopyFrom write them directly
        /// to bypass the fixing and recalculation in SetProperty, and then raise notifications
        /// themselves.
        /// </summary>
        private decimal? _billWithoutTax;
        private decimal? _tax;
        private decimal? _taxPercent;
        private decimal? _billWithTax;
        private decimal? _tip;
        private decimal? _tipPercent;
        private decimal? _total;
        /// <summary>
        /// Supplies defaults, percentage precisions and the IncludeTaxInTip rule. Its
        /// PropertyChanged is subscribed in the constructor and unsubscribed in Dispose(bool).
        /// </summary>
        private readonly ISettings _settings;
        private decimal? _equalPerPerson;
        private int _numberOfPersons;
        private string _note;
        private string _currency;
        private bool _isAutomaticRecalculationActivated;
        /// <summary>
        /// Number of decimals that every money amount is rounded to after a recalculation.
        /// </summary>
        private int _currencyDecimalPartLength;
        private bool _isClear;
        private DateTimeOffset _archivingDate;
        private DateTimeOffset _modificationDate;
        private string _id;
        private bool _isEditable;
        /// <summary>
        /// When true, ActualizeModificationDate leaves ModificationDate alone; CopyFrom sets it so
        /// a copied bill keeps its source's date.
        /// </summary>
        private bool _customModificationDate;
        private bool _isTaxIncludedInTip;
        private string _analyzeResult;
        private string _image;

        public Bill(ISettings settings)
        {
            InstanceCounter++;
            _settings = settings;
            _settings.PropertyChanged += SettingsPropertyChanged;
            // Must exist before ClearAll runs, because ClearAll fixes the default properties
            // through AddToFixedProperties and RefreshIsClear reads this list.
            FixedState = new List<string>();
            ClearAll();
        }

        public string AnalyzeResult
        {
            get => _analyzeResult;
            set => SetProperty(ref _analyzeResult, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public bool IsTaxIncludedInTip
        {
            get => _isTaxIncludedInTip;
            set => SetProperty(ref _isTaxIncludedInTip, value);
        }

        public DateTimeOffset ArchivingDate
        {
            get => _archivingDate;
            set => SetProperty(ref _archivingDate, value);
        }

        public DateTimeOffset ModificationDate
        {
            get => _modificationDate;
            set => SetProperty(ref _modificationDate, value);
        }

        public bool CustomModificationDate
        {
            get => _customModificationDate;
            set => SetProperty(ref _customModificationDate, value);
        }

        /// <summary>
        /// Within this class only AddToFixedProperties touches this. It switches it off while
        /// FixedState is being edited and restores it before the IsFixed notification is raised.
        /// </summary>
        public bool IsFixedStateAutomaticSaveActivated { get; set; }

        /// <summary>
        /// Names of the fixed amount properties in the order they were fixed, oldest first.
        /// RefreshAllFixedGroup trims it so that at most two tax names and one tip name remain, and
        /// these are the inputs Recalculate works from.
        /// </summary>
        public IList<string> FixedState { get; private set; }

        /// <summary>
        /// Written only by RefreshIsClear; it is true when the bill matches the state ClearAll
        /// produces.
        /// </summary>
        public bool IsClear
        {
            get => _isClear;
            private set => SetProperty(ref _isClear, value);
        }

        /// <summary>
        /// While false, setters store values without fixing or recalculating, and
        /// ActualizeModificationDate and SettingsPropertyChanged do nothing.
        /// </summary>
        public bool IsAutomaticRecalculationActivated
        {
            get => _isAutomaticRecalculationActivated;
            set => SetProperty(ref _isAutomaticRecalculationActivated, value);
        }
        public string Currency
        {
            get => _currency;
            set
            {
                // Changing the currency discards any stored AnalyzeResult. Assigning the same
                // currency again keeps it, because SetProperty then reports no change.
                if (SetProperty(ref _currency, value))
                {
                    AnalyzeResult = string.Empty;
                }
            }
        }
        public int CurrencyDecimalPartLength
        {
            get => _currencyDecimalPartLength;
            set => SetProperty(ref _currencyDecimalPartLength, value);
        }
        public string Note
        {
            get => _note;
            set => SetProperty(ref _note, value);
        }

        /// <summary>
        /// Each IsFixed property reads membership in FixedState and writes through SetFixedState.
        /// Setting it true moves the name to the newest position and may unfix older members of its
        /// group, but it never recalculates.
        /// </summary>
        public bool BillWithTaxIsFixed
        {
            get => FixedState.Contains(nameof(BillWithTax));
            set => SetFixedState(nameof(BillWithTax), value);
        }

        public bool TaxPercentIsFixed
        {
            get => FixedState.Contains(nameof(TaxPercent));
            set => SetFixedState(nameof(TaxPercent), value);
        }

        public bool TaxIsFixed
        {
            get => FixedState.Contains(nameof(Tax));
            set => SetFixedState(nameof(Tax), value);
        }

        public bool BillWithoutTaxIsFixed
        {
            get => FixedState.Contains(nameof(BillWithoutTax));
            set => SetFixedState(nameof(BillWithoutTax), value);
        }

        public bool TipPercentIsFixed
        {
            get => FixedState.Contains(nameof(TipPercent));
            set => SetFixedState(nameof(TipPercent), value);
        }

        public bool TipIsFixed
        {
            get => FixedState.Contains(nameof(Tip));
            set => SetFixedState(nameof(Tip), value);
        }

        public bool TotalIsFixed
        {
            get => FixedState.Contains(nameof(Total));
            set => SetFixedState(nameof(Total), value);
        }

        public bool EqualPerPersonIsFixed
        {
            get => FixedState.Contains(nameof(EqualPerPerson));
            set => SetFixedState(nameof(EqualPerPerson), value);
        }

        /// <summary>
        /// Amount setters go through this class's SetProperty. With recalculation on, a real change
        /// fixes the property and recalculates the remaining values.
        /// </summary>
        public decimal? BillWithoutTax
        {
            get => _billWithoutTax;
            set => SetProperty(ref _billWithoutTax, value);
        }
        public decimal? Tax
        {
            get => _tax;
            set => SetProperty(ref _tax, value);
        }
        public decimal? TaxPercent
        {
            get => _taxPercent;
            set => SetProperty(ref _taxPercent, value);
        }
        public decimal? BillWithTax
        {
            get => _billWithTax;
            set => SetProperty(ref _billWithTax, value);
        }
        public decimal? Tip
        {
            get => _tip;
            set => SetProperty(ref _tip, value);
        }
        public decimal? TipPercent
        {
            get => _tipPercent;
            set => SetProperty(ref _tipPercent, value);
        }
        public decimal? Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        /// <summary>
        /// Triggers recalculation like an amount but is never fixed. With zero persons,
        /// EqualPerPerson stays null in the tip branches that would divide by it.
        /// </summary>
        public int NumberOfPersons
        {
            get => _numberOfPersons;
            set => SetProperty(ref _numberOfPersons, value);
        }
        public decimal? EqualPerPerson
        {
            get => _equalPerPerson;
            set => SetProperty(ref _equalPerPerson, value);
        }

        /// <summary>
        /// Runs the tax group before the tip group, because the tip reads BillWithTax and
        /// BillWithoutTax as produced by the first step. Old values are captured first so that only
        /// properties that really changed raise notifications. The fields are written directly, so
        /// without those notifications bindings would not see the new values.
        /// </summary>
        private void Recalculate(string fixedProperty)
        {
            var oldBillWithoutTax = BillWithoutTax;
            var oldTaxPercent = TaxPercent;
            var oldTax = Tax;
            var oldBillWithTax = BillWithTax;
            var oldTipPercent = TipPercent;
            var oldTip = Tip;
            var oldTotal = Total;
            var oldEqualPerPerson = EqualPerPerson;

            try
            {
                #region Berechnungen

                RecalculateTax(fixedProperty);
                RecalculateTip(fixedProperty);

                #endregion
            }
            catch (Exception e)
            {
                // Any exception during the arithmetic, such as an overflow of decimal, is reported
                // to App Center Crashes and logged. The bill is then reset to its defaults instead
                // of being left half computed.
                Crashes.TrackError(e);

                LogStream.WriteLine($"[EXCEPTION] {e}", false);

                ClearAll();
            }
            // Rounding also runs after a failure, so defaults restored by ClearAll meet the
            // current precisions. Percentages use their own decimal counts from settings.
            Truncate(ref _billWithoutTax, _currencyDecimalPartLength);
            Truncate(ref _taxPercent, _settings.DecimalPartLengthTaxPercent);
            Truncate(ref _tax, _currencyDecimalPartLength);
            Truncate(ref _billWithTax, _currencyDecimalPartLength);
            Truncate(ref _tipPercent, _settings.DecimalPartLengthTipPercent);
            Truncate(ref _tip, _currencyDecimalPartLength);
            Truncate(ref _total, _currencyDecimalPartLength);
            Truncate(ref _equalPerPerson, _currencyDecimalPartLength);


            // Notifications go out only after every field is rounded, so listeners never see an
            // unrounded intermediate value.
            if (oldBillWithoutTax != BillWithoutTax)
                OnPropertyChanged(nameof(BillWithoutTax));
            if (oldTaxPercent != TaxPercent)
                OnPropertyChanged(nameof(TaxPercent));
            if (oldTax != Tax)
                OnPropertyChanged(nameof(Tax));
            if (oldBillWithTax != BillWithTax)
                OnPropertyChanged(nameof(BillWithTax));
            if (oldTipPercent != TipPercent)
                OnPropertyChanged(nameof(TipPercent));
            if (oldTip != Tip)
                OnPropertyChanged(nameof(Tip));
            if (oldTotal != Total)
                OnPropertyChanged(nameof(Total));
            if (oldEqualPerPerson != EqualPerPerson)
                OnPropertyChanged(nameof(EqualPerPerson));
        }

        /// <summary>
        /// Every notification, including those raised by Recalculate and the snapshot helpers, is
        /// logged and forwarded to ModelBase, may stamp the modification date, and refreshes
        /// IsClear.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            LogStream.WriteLine("Bill: " + propertyName, true);
            base.OnPropertyChanged(propertyName);
            // Only amount, person count, currency and Id changes stamp the date. Note, Image,
            // fixed states and the dates themselves do not.
            switch (propertyName)
            {
                case nameof(BillWithoutTax):
                case nameof(Tax):
                case nameof(TaxPercent):
                case nameof(BillWithTax):
                case nameof(Tip):
                case nameof(TipPercent):
                case nameof(Total):
                case nameof(NumberOfPersons):
                case nameof(Currency):
                case nameof(CurrencyDecimalPartLength):
                case nameof(EqualPerPerson):
                case nameof(Id):
                    ActualizeModificationDate();
                    break;
            }
            // IsClear is skipped because RefreshIsClear itself sets IsClear, and reacting to that
            // notification would re-enter RefreshIsClear.
            if (propertyName != nameof(IsClear))
                RefreshIsClear();
        }

        /// <summary>
        /// Stamps the current UTC time only for a bill being edited live: recalculation is on,
        /// there is no Id yet, and no date was carried over by CopyFrom.
        /// </summary>
        public void ActualizeModificationDate()
        {
            if (IsAutomaticRecalculationActivated && string.IsNullOrWhiteSpace(_id) && !CustomModificationDate)
                ModificationDate = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Derives the tip values from the single fixed member of the tip group, checked in the
        /// order TipPercent, Tip, Total, EqualPerPerson. The tip base is the amount with or without
        /// tax depending on settings, but Total is always BillWithTax plus Tip. Example with
        /// BillWithoutTax 100, BillWithTax 119, TipPercent 10 and 3 persons: without tax in the
        /// tip, Tip is 10, Total 129 and EqualPerPerson 43; with tax included, Tip is 11.9 and
        /// Total 130.9.
        /// </summary>
        private void RecalculateTip(string fixedProperty)
        {
            var billFromWitchTipIsCalculated = _settings.IncludeTaxInTip
                ? _billWithTax.GetValueOrDefault()
                : _billWithoutTax.GetValueOrDefault();
            // Records which base this calculation used. The setter neither fixes nor recalculates,
            // because IsTaxIncludedInTip is not an amount property.
            IsTaxIncludedInTip = _settings.IncludeTaxInTip;
            var fixedStates = FindFixed(nameof(TipPercent), nameof(Tip), nameof(Total), nameof(EqualPerPerson));

            if (fixedStates.Contains(nameof(TipPercent)))
            {
                _tip = billFromWitchTipIsCalculated * _tipPercent.GetValueOrDefault() / 100;
                // The tip is rounded before it is added, so Total equals the sum of the displayed
                // amounts.
                Truncate(ref _tip, _currencyDecimalPartLength);
                _total = _billWithTax.GetValueOrDefault() + _tip.GetValueOrDefault();
                if (_numberOfPersons > 0)
                    _equalPerPerson = _total.GetValueOrDefault() / _numberOfPersons;
                else
                    _equalPerPerson = null;
            }
            else if (fixedStates.Contains(nameof(Tip)))
            {
                // A non-zero tip on a zero base has no defined percentage, so TipPercent becomes
                // null; a zero tip on a zero base counts as 0 %.
                if (billFromWitchTipIsCalculated != 0)
                    _tipPercent = _tip.GetValueOrDefault() / billFromWitchTipIsCalculated * 100;
                else if (_tip.GetValueOrDefault() != 0)
                    _tipPercent = null;
                else
                    _tipPercent = 0;
                _total = _billWithTax.GetValueOrDefault() + _tip.GetValueOrDefault();
                if (_numberOfPersons > 0)
                    _equalPerPerson = _total.GetValueOrDefault() / _numberOfPersons;
                else
                    _equalPerPerson = null;
            }
            else if (fixedStates.Contains(nameof(Total)))
            {
                // Tip is whatever remains of the fixed total after BillWithTax, and it comes out
                // negative when Total is below BillWithTax. For example, Total 130 and BillWithTax
                // 119 give Tip 11, which is 11 % of a base of 100.
                _tip = _total.GetValueOrDefault() - _billWithTax.GetValueOrDefault();
                if (billFromWitchTipIsCalculated != 0)
                    _tipPercent = _tip / billFromWitchTipIsCalculated * 100;
                else if (_total.GetValueOrDefault() != 0)
                    _tipPercent = null;
                else
                    _tipPercent = 0;
                if (_numberOfPersons > 0)
                    _equalPerPerson = _total.GetValueOrDefault() / _numberOfPersons;
                else
                    _equalPerPerson = null;
            }
            else if (fixedStates.Contains(nameof(EqualPerPerson)))
            {
                // Total is rebuilt from the share. For example, 4 persons at 30 give 120, so with
                // BillWithTax 100 the tip is 20 and, on a base of 100, TipPercent is 20. Zero
                // persons yields Total 0.
                _total = _numberOfPersons * _equalPerPerson.GetValueOrDefault();
                _tip = _total.GetValueOrDefault() - _billWithTax.GetValueOrDefault();
                if (billFromWitchTipIsCalculated != 0)
                    _tipPercent = _tip / billFromWitchTipIsCalculated * 100;
                else if (_total != 0)
                    _tipPercent = null;
                else
                    _tipPercent = 0;
            }
            else
            {
                // With no tip value fixed, the tip values reset to zero while EqualPerPerson keeps
                // its current value.
                _tipPercent = 0;
                _tip = 0;
                _total = 0;
            }
        }

        /// <summary>
        /// Derives the tax values from the fixed pair, testing BillWithTax first, then TaxPercent,
        /// then Tax as the pair's first member. With fewer than two fixed values, the non-fixed
        /// members reset to zero; when only Tax is fixed, or nothing is, all four reset, Tax
        /// included. fixedProperty matters only when Tax and a 0 % rate conflict.
        /// </summary>
        private void RecalculateTax(string fixedProperty)
        {
            var fixedStates = FindFixed(nameof(BillWithTax), nameof(TaxPercent), nameof(Tax), nameof(BillWithoutTax));
            if (fixedStates.Contains(nameof(BillWithTax)))
            {
                if (fixedStates.Contains(nameof(TaxPercent)))
                {
                    // Example: BillWithTax 119 at 19 % gives 119 / 1.19 = 100 and Tax 19. Rounding
                    // BillWithoutTax before the subtraction keeps both parts summing exactly to
                    // BillWithTax; for instance 10 at 19 % gives 8.40 and 1.60.
                    _billWithoutTax = _billWithTax.GetValueOrDefault() / (1 + _taxPercent.GetValueOrDefault() / 100);
                    Truncate(ref _billWithoutTax, _currencyDecimalPartLength);
                    _tax = _billWithTax.GetValueOrDefault() - _billWithoutTax;
                }
                else if (fixedStates.Contains(nameof(Tax)))
                {
                    _billWithoutTax = _billWithTax.GetValueOrDefault() - _tax.GetValueOrDefault();
                    // With a zero amount before tax the rate is undefined, so it becomes null.
                    if (_billWithoutTax != 0)
                        _taxPercent = _tax.GetValueOrDefault() / _billWithoutTax * 100;
                    else
                        _taxPercent = null;
                }
                else if (fixedStates.Contains(nameof(BillWithoutTax)))
                {
                    _tax = _billWithTax.GetValueOrDefault() - _billWithoutTax.GetValueOrDefault();
                    if (_billWithoutTax.GetValueOrDefault() != 0)
                        _taxPercent = _tax.GetValueOrDefault() / _billWithoutTax * 100;
                    else
                        _taxPercent = null;
                }
                else
                {
                    _taxPercent = 0;
                    _tax = 0;
                    _billWithoutTax = 0;
                }
            }
            else if (fixedStates.Contains(nameof(TaxPercent)))
            {
                if (fixedStates.Contains(nameof(Tax)))
                {
                    if (_taxPercent.GetValueOrDefault() != 0)
                    {
                        // Example: Tax 19 at 19 % gives BillWithoutTax 100 and BillWithTax 119.
                        _billWithoutTax = _tax.GetValueOrDefault() / _taxPercent.GetValueOrDefault() * 100;
                        Truncate(ref _billWithoutTax, _currencyDecimalPartLength);
                    }
                    else
                    {
                        _billWithoutTax = 0;
                        // A non-zero tax cannot go with a 0 % rate. If the rate was the value just
                        // edited, the tax gives way and becomes 0; otherwise the rate becomes
                        // null.
                        if (_tax.GetValueOrDefault() != 0)
                        {
                            if (fixedProperty != nameof(TaxPercent))
                                _taxPercent = null;
                            else
                                _tax = 0;
                        }
                        else if (_taxPercent == null)
                            _taxPercent = 0;
                    }
                    _billWithTax = _billWithoutTax.GetValueOrDefault() + _tax.GetValueOrDefault();
                }
                else if (fixedStates.Contains(nameof(BillWithoutTax)))
                {
                    // Example: 100 at 19 % gives Tax 19 and BillWithTax 119. Tax is rounded first,
                    // so the sum matches the shown amounts.
                    _tax = _billWithoutTax.GetValueOrDefault() * _taxPercent.GetValueOrDefault() / 100;
                    Truncate(ref _tax, _currencyDecimalPartLength);
                    _billWithTax = _billWithoutTax.GetValueOrDefault() + _tax;
                }
                else
                {
                    _billWithTax = 0;
                    _tax = 0;
                    _billWithoutTax = 0;
                }
            }
            else if (fixedStates.Contains(nameof(Tax)))
            {
                if (fixedStates.Contains(nameof(BillWithoutTax)))
                {
                    _billWithTax = _billWithoutTax.GetValueOrDefault() + _tax.GetValueOrDefault();

                    if (_billWithoutTax.GetValueOrDefault() != 0)
                        _taxPercent = _tax.GetValueOrDefault() / _billWithoutTax * 100;
                    else
                        _taxPercent = null;
                }
                else
                {
                    // Tax alone cannot determine the others, so the whole group, Tax included,
                    // resets to zero.
                    _billWithTax = 0;
                    _taxPercent = 0;
                    _tax = 0;
                    _billWithoutTax = 0;
                }
            }
            else
            {
                _billWithTax = 0;
                _taxPercent = 0;
                _tax = 0;
                _billWithoutTax = 0;
            }
        }

        /// <summary>
        /// Returns those of the given names that are in FixedState, in argument order. Callers only
        /// test membership, so the order in which the names were fixed plays no part here.
        /// </summary>
        private List<string> FindFixed(params string[] properties)
        {
            var fixedStates = new List<string>();

            foreach (var fixState in properties)
            {
                if (FixedState.Contains(fixState))
                    fixedStates.Add(fixState);
            }

            return fixedStates;
        }

        /// <summary>
        /// Rounds with Math.Round, which rounds midpoints to even; for example 2.345 to two places
        /// gives 2.34. A null value stays null, so an undefined percentage remains undefined.
        /// </summary>
        private void Truncate(ref decimal? property, int decimalPartLength)
        {
            if (property == null)
                return;
            property = Math.Round(property.Value, decimalPartLength);
        }

        #endregion region

        #region Database logik

        /// <summary>
        /// Detaches from settings and lowers InstanceCounter. Suppressing finalization stops the
        /// finalizer from lowering the counter again for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            InstanceCounter--;
        }


        #endregion

        #region Funktionalitäten

        /// <summary>
        /// When the value really changed and recalculation is on, an amount is fixed first and only
        /// then recalculated, so the edited value counts as an input. For example, editing Tip
        /// makes it the tip group's only fixed member, and RecalculateTip then derives TipPercent
        /// and Total from it.
        /// </summary>
        private bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (!base.SetProperty(ref storage, value, propertyName))
                return false;
            if (HasFixedState(propertyName) && IsAutomaticRecalculationActivated)
                AddToFixedProperties(propertyName);

            if (IsAutomaticRecalculationActivated && NeedsRecalculation(propertyName))
                Recalculate(propertyName);

            RefreshIsClear();
            return true;
        }

        /// <summary>
        /// Names that can appear in FixedState: the four tax amounts and the four tip amounts.
        /// </summary>
        private bool HasFixedState(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(BillWithoutTax):
                case nameof(Tax):
                case nameof(TaxPercent):
                case nameof(BillWithTax):
                case nameof(Tip):
                case nameof(TipPercent):
                case nameof(Total):
                case nameof(EqualPerPerson):
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The fixable amounts, plus NumberOfPersons and CurrencyDecimalPartLength, whose changes
        /// alter shares or rounding but which are never fixed themselves.
        /// </summary>
        private bool NeedsRecalculation(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(BillWithoutTax):
                case nameof(Tax):
                case nameof(TaxPercent):
                case nameof(BillWithTax):
                case nameof(Tip):
                case nameof(TipPercent):
                case nameof(Total):
                case nameof(EqualPerPerson):
                case nameof(NumberOfPersons):
                case nameof(CurrencyDecimalPartLength):
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the name, or moves it to the end of FixedState, making it the newest fix. It
        /// then announces "&lt;name&gt;IsFixed", which matches the bool properties, and trims the
        /// name's group.
        /// </summary>
        private void AddToFixedProperties(string propertyName)
        {
            var oldState = IsFixedStateAutomaticSaveActivated;
            IsFixedStateAutomaticSaveActivated = false;
            if (FixedState.Contains(propertyName))
            {
                var i = FixedState.IndexOf(propertyName);

                // Re-fixing the property that is already the most recent one changes nothing, so
                // no IsFixed notification or group refresh is raised.
                if (i == FixedState.Count - 1)
                {
                    IsFixedStateAutomaticSaveActivated = oldState;
                    return;
                }
                FixedState.RemoveAt(i);
            }

            FixedState.Add(propertyName);
            IsFixedStateAutomaticSaveActivated = oldState;
            OnPropertyChanged(propertyName + "IsFixed");
            RefreshAllFixed(propertyName);
        }

        /// <summary>
        /// Does nothing if the name is not fixed. Otherwise it removes the name and announces the
        /// IsFixed change, without trimming or recalculating.
        /// </summary>
        private void RemoveFromFixedProperties(string propertyName)
        {
            if (!FixedState.Contains(propertyName))
                return;
            var i = FixedState.IndexOf(propertyName);
            FixedState.RemoveAt(i);
            OnPropertyChanged(propertyName + "IsFixed");
        }

        private void SetFixedState(string propertyName, bool state)
        {
            if (state)
                AddToFixedProperties(propertyName);
            else
                RemoveFromFixedProperties(propertyName);
        }

        /// <summary>
        /// The tax group keeps two fixed values, because two of its four amounts determine the
        /// other two. The tip group keeps one, which together with the tax results and
        /// NumberOfPersons determines the rest.
        /// </summary>
        private void RefreshAllFixed(string baseFixedProperty)
        {
            switch (baseFixedProperty)
            {
                case nameof(BillWithTax):
                case nameof(TaxPercent):
                case nameof(Tax):
                case nameof(BillWithoutTax):
                    RefreshAllFixedGroup(2, nameof(BillWithTax), nameof(TaxPercent), nameof(Tax), nameof(BillWithoutTax));
                    break;
                case nameof(TipPercent):
                case nameof(Tip):
                case nameof(Total):
                case nameof(EqualPerPerson):
                    RefreshAllFixedGroup(1, nameof(TipPercent), nameof(Tip), nameof(Total), nameof(EqualPerPerson));
                    break;
            }
        }

        /// <summary>
        /// Collects the group's fixed names in FixedState order, oldest first, and unfixes all but
        /// the last numberOfFixed. Example with numberOfFixed 2 and FixedState [Tax,
        /// BillWithoutTax, Tip, BillWithTax]: the group's list is Tax, BillWithoutTax, BillWithTax,
        /// so only Tax is removed. Indexes come from the separate alreadyFixed list, so they stay
        /// stable while FixedState shrinks.
        /// </summary>
        public void RefreshAllFixedGroup(int numberOfFixed, params string[] group)
        {
            var inGroup = new List<string>(group);
            var alreadyFixed = new List<string>();
            foreach (var property in FixedState)
            {
                if (inGroup.Contains(property))
                    alreadyFixed.Add(property);
            }

            foreach (var property in alreadyFixed)
            {
                if (alreadyFixed.IndexOf(property) + numberOfFixed >= alreadyFixed.Count)
                    continue;
                RemoveFromFixedProperties(property);
            }
        }

        #endregion

        /// <summary>
        /// Recalculates only when the bill is editable and recalculation is on; any other bill
        /// keeps its values. IsClear is refreshed in every case, because it compares against the
        /// settings defaults.
        /// </summary>
        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LogStream.WriteLine($"Bill.SettingsPropertyChanged: {ModificationDate}", true);
            if (IsAutomaticRecalculationActivated && IsEditable)
            {
                switch (e.PropertyName)
                {
                    // Including tax in the tip fixes Tax and BillWithTax and sets the rate to 0.
                    // If the rate changes, its setter fixes TaxPercent, which pushes Tax out of
                    // the pair, and recalculates with BillWithTax at 0 %, so BillWithoutTax equals
                    // BillWithTax and Tax becomes 0. If the rate was already 0, the Recalculate
                    // below works from BillWithTax and Tax.
                    case nameof(ISettings.IncludeTaxInTip):
                        if (_settings.IncludeTaxInTip)
                        {
                            TaxIsFixed = true;
                            BillWithTaxIsFixed = true;
                            TaxPercent = 0;
                        }
                        break;
                }
                Recalculate(e.PropertyName);
            }
            RefreshIsClear();
        }



        #region Tests
        /// <summary>
        /// A copy of every public value taken by CreateSnapShoot, so that ClearAll and CopyFrom can
        /// announce only what they changed after writing fields directly.
        /// </summary>
        private string _previousAnalyzeResult;
        private decimal? _previousBillWithoutTax;
        private decimal? _previousTaxPercent;
        private decimal? _previousTax;
        private decimal? _previousBillWithTax;
        private decimal? _previousTipPercent;
        private decimal? _previousTip;
        private decimal? _previousTotal;
        private int _previousNumberOfPersons;
        private decimal? _previousEqualPerPerson;
        private bool _previousBillWithoutTaxIsFixed;
        private bool _previousTaxPercentIsFixed;
        private bool _previousTaxIsFixed;
        private bool _previousBillWithTaxIsFixed;
        private bool _previousTipPercentIsFixed;
        private bool _previousTipIsFixed;
        private bool _previousTotalIsFixed;
        private bool _previousEqualPerPersonIsFixed;
        private string _previousCurrency;
        private int _previousCurrencyDecimalPartLength;
        private string _previousNote;
        private DateTimeOffset _previousArchivingDate;
        private DateTimeOffset _previousModificationDate;
        private string _previousId;
        private bool _previousIsEditable;
        private bool _previousCustomModificationDate;
        private bool _previousIsTaxIncludedInTip;
        private string _previousImage;

        private void CreateSnapShoot()
        {
            _previousAnalyzeResult = AnalyzeResult;
            _previousBillWithoutTax = BillWithoutTax;
            _previousTaxPercent = TaxPercent;
            _previousTax = Tax;
            _previousBillWithTax = BillWithTax;
            _previousTipPercent = TipPercent;
            _previousTip = Tip;
            _previousTotal = Total;
            _previousNumberOfPersons = NumberOfPersons;
            _previousEqualPerPerson = EqualPerPerson;
            _previousBillWithoutTaxIsFixed = BillWithoutTaxIsFixed;
            _previousTaxPercentIsFixed = TaxPercentIsFixed;
            _previousTaxIsFixed = TaxIsFixed;
            _previousBillWithTaxIsFixed = BillWithTaxIsFixed;
            _previousTipPercentIsFixed = TipPercentIsFixed;
            _previousTipIsFixed = TipIsFixed;
            _previousTotalIsFixed = TotalIsFixed;
            _previousEqualPerPersonIsFixed = EqualPerPersonIsFixed;
            _previousCurrency = Currency;
            _previousCurrencyDecimalPartLength = CurrencyDecimalPartLength;
            _previousNote = Note;
            _previousArchivingDate = ArchivingDate;
            _previousModificationDate = ModificationDate;
            _previousId = Id;
            _previousIsEditable = IsEditable;
            _previousCustomModificationDate = CustomModificationDate;
            _previousIsTaxIncludedInTip = IsTaxIncludedInTip;
            _previousImage = Image;
        }

        /// <summary>
        /// Raises a notification for each snapshotted value that now differs; the IsFixed flags are
        /// skipped because their setters announce themselves. Recalculation is already back on, so
        /// an amount notification here can stamp ModificationDate through
        /// ActualizeModificationDate, and the later ModificationDate check then announces that as
        /// well.
        /// </summary>
        private void SnapShootOnPropertyChanged()
        {
            if (_previousIsEditable != IsEditable)
                OnPropertyChanged(nameof(IsEditable));
            if (_previousIsTaxIncludedInTip != IsTaxIncludedInTip)
                OnPropertyChanged(nameof(IsTaxIncludedInTip));
            if (_previousCurrency != Currency)
                OnPropertyChanged(nameof(Currency));
            if (_previousCurrencyDecimalPartLength != CurrencyDecimalPartLength)
                OnPropertyChanged(nameof(CurrencyDecimalPartLength));
            if (_previousBillWithoutTax != BillWithoutTax)
                OnPropertyChanged(nameof(BillWithoutTax));
            if (_previousTaxPercent != TaxPercent)
                OnPropertyChanged(nameof(TaxPercent));
            if (_previousTax != Tax)
                OnPropertyChanged(nameof(Tax));
            if (_previousBillWithTax != BillWithTax)
                OnPropertyChanged(nameof(BillWithTax));
            if (_previousTipPercent != TipPercent)
                OnPropertyChanged(nameof(TipPercent));
            if (_previousTip != Tip)
                OnPropertyChanged(nameof(Tip));
            if (_previousTotal != Total)
                OnPropertyChanged(nameof(Total));
            if (_previousNumberOfPersons != NumberOfPersons)
                OnPropertyChanged(nameof(NumberOfPersons));
            if (_previousEqualPerPerson != EqualPerPerson)
                OnPropertyChanged(nameof(EqualPerPerson));
            if (_previousId != Id)
                OnPropertyChanged(nameof(Id));
            if (_previousArchivingDate != ArchivingDate)
                OnPropertyChanged(nameof(ArchivingDate));
            if (_previousModificationDate != ModificationDate)
                OnPropertyChanged(nameof(ModificationDate));
            if (_previousCustomModificationDate != CustomModificationDate)
                OnPropertyChanged(nameof(CustomModificationDate));
            if (_previousAnalyzeResult != AnalyzeResult)
                OnPropertyChanged(nameof(AnalyzeResult));
            if (_previousNote != Note)
                OnPropertyChanged(nameof(Note));
            if (_previousImage != Image)
                OnPropertyChanged(nameof(Image));
        }

        /// <summary>
        /// Loads another bill's stored values as they are, without recalculation. Writing _currency
        /// directly keeps the copied AnalyzeResult, which the Currency setter would clear.
        /// </summary>
        public void CopyFrom(IBill source)
        {
            CreateSnapShoot();
            _isAutomaticRecalculationActivated = false;
            _currency = source.Currency;
            _currencyDecimalPartLength = source.CurrencyDecimalPartLength;
            _note = source.Note;
            _billWithoutTax = source.BillWithoutTax;
            _taxPercent = source.TaxPercent;
            _tax = source.Tax;
            _billWithTax = source.BillWithTax;
            _tipPercent = source.TipPercent;
            _tip = source.Tip;
            _total = source.Total;
            _numberOfPersons = source.NumberOfPersons;
            _equalPerPerson = source.EqualPerPerson;
            _id = source.Id;
            _isTaxIncludedInTip = source.IsTaxIncludedInTip;
            // The copy is always editable and has no archiving date. It keeps its source's
            // ModificationDate, because CustomModificationDate blocks automatic stamping.
            _isEditable = true;
            _modificationDate = source.ModificationDate;
            _archivingDate = DateTimeOffset.MinValue;
            _analyzeResult = source.AnalyzeResult;
            _image = source.Image;
            _customModificationDate = true;
            _isAutomaticRecalculationActivated = true;
            // These fixes only reorder FixedState; the copied values stay unchanged until the next
            // edit.
            BillWithTaxIsFixed = true;
            TaxPercentIsFixed = true;
            TipPercentIsFixed = true;
            SnapShootOnPropertyChanged();
        }

        /// <summary>
        /// Resets every value to its settings default without recalculating; Recalculate also calls
        /// it after a failure. FixedState is not emptied, so the three fixes that follow rely on
        /// group trimming, with each new fix pushing older members out, to leave BillWithTax and
        /// TaxPercent as the tax pair and TipPercent as the tip fix.
        /// </summary>
        public void ClearAll()
        {
            CreateSnapShoot();
            _isAutomaticRecalculationActivated = false;
            _analyzeResult = string.Empty;
            _currency = _settings.DefaultCurrency;
            _currencyDecimalPartLength = _settings.DefaultCurrencyDecimalPartLength;
            _note = string.Empty;
            _billWithoutTax = 0;
            _taxPercent = _settings.DefaultTaxPercent;
            _tax = 0;
            _billWithTax = 0;
            _tipPercent = _settings.DefaultTipPercent;
            _tip = 0;
            _total = 0;
            _numberOfPersons = _settings.DefaultNumberOfPersons;
            _equalPerPerson = 0;
            _id = string.Empty;
            _isEditable = true;
            _modificationDate = DateTimeOffset.MinValue;
            _archivingDate = DateTimeOffset.MinValue;
            _customModificationDate = false;
            _isTaxIncludedInTip = _settings.IncludeTaxInTip;
            _image = null;
            _isAutomaticRecalculationActivated = true;
            BillWithTaxIsFixed = true;
            TaxPercentIsFixed = true;
            TipPercentIsFixed = true;
            SnapShootOnPropertyChanged();
        }

        /// <summary>
        /// True only when every value equals what ClearAll sets and the three default fixes are
        /// present. Because the comparison uses the current settings, a changed default can switch
        /// IsClear off without any edit to the bill.
        /// </summary>
        private void RefreshIsClear()
        {
            this.IsClear = (
                _billWithoutTax == 0
                && _taxPercent == _settings.DefaultTaxPercent
                && _tax == 0
                && _billWithTax == 0
                && _tipPercent == _settings.DefaultTipPercent
                && _tip == 0
                && _total == 0
                && _numberOfPersons == _settings.DefaultNumberOfPersons
                && _equalPerPerson == 0
                && string.IsNullOrWhiteSpace(_note)
                && string.IsNullOrWhiteSpace(_image)
                && string.IsNullOrWhiteSpace(_analyzeResult)
                && this._currency == _settings.DefaultCurrency
                && this._currencyDecimalPartLength == this._settings.DefaultCurrencyDecimalPartLength
                && FixedState.Contains(nameof(TipPercent))
                && FixedState.Contains(nameof(TaxPercent))
                && FixedState.Contains(nameof(BillWithTax))
                && string.IsNullOrWhiteSpace(_id)
                && !_customModificationDate
                );
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Detaches the settings handler, so the settings object no longer holds this bill through
        /// its event.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_settings != null)
                _settings.PropertyChanged -= SettingsPropertyChanged;
        }

        /// <summary>
        /// Runs only for bills that were never disposed, because Dispose suppresses finalization.
        /// </summary>
        ~Bill()
        {
            InstanceCounter--;
            Dispose(false);
        }

        #endregion
    }
}

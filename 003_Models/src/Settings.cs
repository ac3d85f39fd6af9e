/*
 * Holds user preferences for tip calculation, currencies, appearance and integrations as bindable
 * properties built on ModelBase.SetProperty, so listeners hear only of real changes. The one link
 * between properties is IncludeTaxInTip and DefaultTaxPercent: while tax is included the getter
 * reports zero, but the stored percentage is kept and comes back when the flag is cleared. The
 * predefined-value lists are public ObservableCollection properties with setters, so a caller can
 * replace a whole list, and they start null until assigned. No field has an initializer, so every
 * scalar starts at its type's default.
 */
using System;
using System.Collections.ObjectModel;
using Models.Annotations;
using Models.Toolkit;

namespace Models
{
    public class Settings : ModelBase, ISettings
    {
        #region Calculation settings
        /// <summary>
        /// Holds nullable decimals, so a null entry can sit in this list, while the other
        /// predefined lists hold only non-null values.
        /// </summary>
        public ObservableCollection<decimal?> TotalRoundRule { get; set; }
        
        public ObservableCollection<decimal> PredefinedTaxPercents { get; set; }
        
        public ObservableCollection<decimal> PredefinedTipPercents { get; set; }

        public ObservableCollection<decimal> PredefinedTip { get; set; }

        /// <summary>
        /// Holds ints, matching the type of DefaultNumberOfPersons.
        /// </summary>
        public ObservableCollection<int> PredefinedNumberOfPersons { get; set; }

        /// <summary>
        /// Is taxes included in the tip
        /// </summary>
        public bool IncludeTaxInTip
        {
            // A change also raises PropertyChanged for DefaultTaxPercent, which it masks.
            get => _includeTaxInTip;
            set
            {
                // SetProperty returns false for an unchanged value, so assigning the same flag
                // again sends no DefaultTaxPercent event.
                if (SetProperty(ref _includeTaxInTip, value))
                    OnPropertyChanged(nameof(DefaultTaxPercent));
            }
        }

        /// <summary>
        /// The default tax percentage
        /// </summary>
        public decimal DefaultTaxPercent
        {
            // While IncludeTaxInTip is true this returns 0 whatever is stored: a stored 8.5 reads
            // as 0, then reads as 8.5 again once the flag goes false.
            get => _includeTaxInTip ? 0 : _defaultTaxPercent;
            // The setter writes the stored value even while the getter masks it, and SetProperty
            // compares against the stored value, not the masked 0.
            set => SetProperty(ref _defaultTaxPercent, value);
        }

        /// <summary>
        /// The default tip percentage
        /// </summary>
        public decimal DefaultTipPercent
        {
            get => _defaultTipPercent;
            set => SetProperty(ref _defaultTipPercent, value);
        }

        /// <summary>
        /// The default number of persons to share
        /// </summary>
        public int DefaultNumberOfPersons
        {
            get => _defaultNumberOfPersons;
            set => SetProperty(ref _defaultNumberOfPersons, value);
        }

        #region Decimal part length
        /// <summary>
        /// Index of the number of decimal places in the tip percentage
        /// </summary>
        public int DecimalPartLengthTipPercent
        {
            // Starts at 0 and accepts any int, with no range check here. The same holds for
            // DecimalPartLengthTaxPercent.
            get => _decimalPartLengthTipPercent;
            set => SetProperty(ref _decimalPartLengthTipPercent, value);
        }

        /// <summary>
        /// Index of the number of decimal places in the tax percentage
        /// </summary>
        public int DecimalPartLengthTaxPercent
        {
            get => _decimalPartLengthTaxPercent;
            set => SetProperty(ref _decimalPartLengthTaxPercent, value);
        }
        #endregion

        #endregion Calculation settings

        #region Receipt currency

        /// <summary>
        /// The default currency
        /// </summary>
        public string DefaultCurrency
        {
            // The backing field has no initializer, so it starts null until set.
            get => _defaultCurrency;
            set => SetProperty(ref _defaultCurrency, value);
        }

        /// <summary>
        /// The decimal length index of the default currency
        /// </summary>
        public int DefaultCurrencyDecimalPartLength
        {
            // Starts at 0 and is separate from HomeCurrencyDecimalPartLength, so each currency
            // keeps its own length.
            get => _defaultCurrencyDecimalPartLength;
            set => SetProperty(ref _defaultCurrencyDecimalPartLength, value);
        }
        #endregion Receipt currency

        #region Home currency

        /// <summary>
        /// Home currency
        /// </summary>
        public string? HomeCurrency
        {
            // Nullable, unlike DefaultCurrency, so null here is an expected state.
            get => _homeCurrency;
            set => SetProperty(ref _homeCurrency, value);
        }

        /// <summary>
        /// Decimal length of the home currency
        /// </summary>
        public int HomeCurrencyDecimalPartLength
        {
            get => _homeCurrencyDecimalPartLength;
            set => SetProperty(ref _homeCurrencyDecimalPartLength, value);
        }
        #endregion Home currency

        public string? CurrentFilter
        {
            get => _currentFilter;
            set => SetProperty(ref _currentFilter, value);
        }

        public bool InstabugIsEnabled
        {
            get => _instabugIsEnabled;
            set => SetProperty(ref _instabugIsEnabled, value);
        }

        public bool InstabugIsFloatingButtonEnabled
        {
            get => _instabugIsFloatingButtonEnabled;
            set => SetProperty(ref _instabugIsFloatingButtonEnabled, value);
        }

        public decimal AdditionalExchangeCost
        {
            // A non-nullable decimal that starts at 0, with no sign or range check on assignment.
            get => _additionalExchangeCost;
            set => SetProperty(ref _additionalExchangeCost, value);
        }

        public bool AutomaticDarkModeIsEnabled
        {
            // Stored separately from DarkMode, and nothing in this class makes one override the
            // other.
            get => _automaticDarkModeIsEnabled;
            set => SetProperty(ref _automaticDarkModeIsEnabled, value);
        }

        public bool DarkMode
        {
            get => _darkMode;
            set => SetProperty(ref _darkMode, value);
        }

        public string? LightTheme
        {
            // Both theme names are nullable strings that start as null.
            get => _lightTheme;
            set => SetProperty(ref _lightTheme, value);
        }

        public string? DarkTheme
        {
            get => _darkTheme;
            set => SetProperty(ref _darkTheme, value);
        }

        public bool PhoneInLeftHand
        {
            get => _phoneInLeftHand;
            set => SetProperty(ref _phoneInLeftHand, value);
        }

        public int KeypadSize
        {
            // KeypadSize and DisplaySize start at 0 and accept any int.
            get => _keypadSize;
            set => SetProperty(ref _keypadSize, value);
        }

        public int DisplaySize
        {
            get => _displaySize;
            set => SetProperty(ref _displaySize, value);
        }

        public bool ScaleDisplayToFit
        {
            get => _scaleDisplayToFit;
            set => SetProperty(ref _scaleDisplayToFit, value);
        }

        public AntiFraudAlgorithm AntiFraudAlgorithm
        {
            // Starts at the enum's zero value, because the field has no initializer.
            get => _antiFraudAlgorithm;
            set => SetProperty(ref _antiFraudAlgorithm, value);
        }

        public bool ImageAnalyzeAgreement
        {
            get => _imageAnalyzeAgreement;
            set => SetProperty(ref _imageAnalyzeAgreement, value);
        }

        public string? AppIcon
        {
            get => _appIcon;
            set => SetProperty(ref _appIcon, value);
        }

        /// <summary>
        /// Each of these handlers turns a list's CollectionChanged into a PropertyChanged named
        /// after that list, so a listener that watches only PropertyChanged hears of item edits as
        /// well as whole-list replacement.
        /// </summary>
        private void PredefinedNumberOfPersons_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PredefinedNumberOfPersons));
        }

        private void TotalRoundRule_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(TotalRoundRule));
        }

        private void PredefinedTaxPercents_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PredefinedTaxPercents));
        }

        private void PredefinedTipPercents_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PredefinedTipPercents));
        }

        private void PredefinedTip_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PredefinedTip));
        }

        private decimal _defaultTipPercent;
        private decimal _defaultTaxPercent;
        private bool _includeTaxInTip;
        private int _decimalPartLengthTipPercent;
        private int _decimalPartLengthTaxPercent;
        private int _defaultNumberOfPersons;
        private string _defaultCurrency;
        private string? _homeCurrency;
        private string? _currentFilter;
        private int _homeCurrencyDecimalPartLength;
        private int _defaultCurrencyDecimalPartLength;
        private bool _instabugIsEnabled;
        private bool _instabugIsFloatingButtonEnabled;
        private decimal _additionalExchangeCost;
        private bool _automaticDarkModeIsEnabled;
        private bool _darkMode;
        private string? _lightTheme;
        private string? _darkTheme;
        private bool _phoneInLeftHand;
        private AntiFraudAlgorithm _antiFraudAlgorithm;
        private bool _imageAnalyzeAgreement;
        private int _keypadSize;
        private bool _scaleDisplayToFit;
        private int _displaySize;
        private string? _appIcon;
    }
}

/*
 * Holds per-installation UI and app state as bindable properties. Each setter goes through
 * ModelBase.SetProperty, so a listener such as a view or a serializer gets PropertyChanged only
 * when a value actually changes. The backing fields carry the defaults a fresh instance starts
 * with: every expander flag true, beta feedback answers cleared, and two example amounts preset.
 * The fields are declared both above and below the properties, which makes no difference to
 * behaviour, because all field initializers run before the constructor body and none of them
 * depends on another. No property depends on another, so they can be set in any order.
 */
using System;

namespace Models
{
    public class PersistentState : ModelBase, IPersistentState
    {
        /// <summary>
        /// Every expander flag defaults to true, so an instance without stored values reports every
        /// section as expanded until a setter changes it.
        /// </summary>
        private bool _settingsTipCalculationIsExpanded = true;
        private bool _settingsRoundingIsExpanded = true;
        private bool _settingsPredefinedValuesIsExpanded = true;
        private bool _settingsExchangeIsExpanded = true;
        private bool _settingsSplitIsExpanded = true;
        private bool _moreTipUsIsExpanded = true;
        private bool _moreSettingsIsExpanded = true;
        private bool _moreStatsIsExpanded = true;
        private bool _moreAboutIsExpanded = true;
        private bool _moreSupportIsExpanded = true;
        private bool _settingsThemeIsExpanded = true;
        private bool _morePremiumIsExpanded = true;
        

        /// <summary>
        ///  current hint number
        /// </summary>
        private int _currentHint = 0;

        /// <summary>
        /// Beta feedback answers start as false or null, meaning nothing is chosen or written yet.
        /// Q1 has four flags and Q2 has five, and each is an independent bool, so nothing here
        /// stops several flags in one question from being true at once.
        /// </summary>
        private bool _betaFeedbackQ1A = false;

        private bool _betaFeedbackQ1B = false;
        private bool _betaFeedbackQ1C = false;
        private bool _betaFeedbackQ1D = false;

        private bool _betaFeedbackQ2A = false;
        private bool _betaFeedbackQ2B = false;
        private bool _betaFeedbackQ2C = false;
        private bool _betaFeedbackQ2D = false;
        private bool _betaFeedbackQ2E = false;

        private string? _betaFeedbackComment = null;

        private bool _betaFeedbackSend = false;

        private string? _betaFeedbackQ3 = null;

        /// <summary>
        /// Starts at 125.43, set by the initializer further down. The type is nullable, so
        /// assigning null is stored and notified like any other change.
        /// </summary>
        public decimal? RoundingRulesExample
        {
            get => _roundingRulesExample;
            set => SetProperty(ref _roundingRulesExample, value);
        }

        public bool DebugMode
        {
            get => _debugMode;
            set => SetProperty(ref _debugMode, value);
        }

        public bool TestAds
        {
            get => _testAds;
            set => SetProperty(ref _testAds, value);
        }

        public bool WelcomeMessageShowed
        {
            get => _welcomeMessageShowed;
            set => SetProperty(ref _welcomeMessageShowed, value);
        }

        public bool DebugShowWelcomeMessage
        {
            get => _debugShowWelcomeMessage;
            set => SetProperty(ref _debugShowWelcomeMessage, value);
        }

        /// <summary>
        /// Starts at 135.87 and, like RoundingRulesExample, is nullable, so null is a valid stored
        /// value.
        /// </summary>
        public decimal? AntiFraudExample
        {
            get => _antiFraudExample;
            set => SetProperty(ref _antiFraudExample, value);
        }

        /// <summary>
        /// Starts at 0, and the setter takes any int with no range check against how many hints
        /// exist.
        /// </summary>
        public int CurrentHint
        {
            get => _currentHint;
            set => SetProperty(ref _currentHint, value);
        }

        /// <summary>
        /// Starts as an empty string rather than null. It is a plain string, so any format for
        /// recording which hints were shown is up to the caller.
        /// </summary>
        public string DisplayedHints
        {
            get => _displayedHints;
            set => SetProperty(ref _displayedHints, value);
        }

        /// <summary>
        /// Starts at DateTimeOffset.MinValue, which is earlier than any real date, so on a fresh
        /// instance any elapsed-time comparison against it sees a very large gap.
        /// </summary>
        public DateTimeOffset LastHintDisplayedDate
        {
            get => _lastHintDisplayedDate;
            set => SetProperty(ref _lastHintDisplayedDate, value);
        }

        public bool SettingsTipCalculationIsExpanded
        {
            get => _settingsTipCalculationIsExpanded;
            set => SetProperty(ref _settingsTipCalculationIsExpanded, value);
        }

        public bool SettingsRoundingIsExpanded
        {
            get => _settingsRoundingIsExpanded;
            set => SetProperty(ref _settingsRoundingIsExpanded, value);
        }

        public bool SettingsPredefinedValuesIsExpanded
        {
            get => _settingsPredefinedValuesIsExpanded;
            set => SetProperty(ref _settingsPredefinedValuesIsExpanded, value);
        }

        public bool SettingsExchangeIsExpanded
        {
            get => _settingsExchangeIsExpanded;
            set => SetProperty(ref _settingsExchangeIsExpanded, value);
        }

        public bool SettingsSplitIsExpanded
        {
            get => _settingsSplitIsExpanded;
            set => SetProperty(ref _settingsSplitIsExpanded, value);
        }

        public bool SettingsThemeIsExpanded
        {
            get => _settingsThemeIsExpanded;
            set => SetProperty(ref _settingsThemeIsExpanded, value);
        }

        /// <summary>
        /// This property and MoreCommunityIsExpanded read fields initialized near the end of the
        /// class, also to true.
        /// </summary>
        public bool SettingsMiscIsExpanded
        {
            get => _settingsMiscIsExpanded;
            set => SetProperty(ref _settingsMiscIsExpanded, value);
        }

        public bool MoreTipUsIsExpanded
        {
            get => _moreTipUsIsExpanded;
            set => SetProperty(ref _moreTipUsIsExpanded, value);
        }


        public bool MoreSettingsIsExpanded
        {
            get => _moreSettingsIsExpanded;
            set => SetProperty(ref _moreSettingsIsExpanded, value);
        }

        public bool MoreStatsIsExpanded
        {
            get => _moreStatsIsExpanded;
            set => SetProperty(ref _moreStatsIsExpanded, value);
        }

        public bool MoreAboutIsExpanded
        {
            get => _moreAboutIsExpanded;
            set => SetProperty(ref _moreAboutIsExpanded, value);
        }

        public bool MoreSupportIsExpanded
        {
            get => _moreSupportIsExpanded;
            set => SetProperty(ref _moreSupportIsExpanded, value);
        }

        public bool MoreCommunityIsExpanded
        {
            get => _moreCommunityIsExpanded;
            set => SetProperty(ref _moreCommunityIsExpanded, value);
        }

        public bool MorePremiumIsExpanded
        {
            get => _morePremiumIsExpanded;
            set => SetProperty(ref _morePremiumIsExpanded, value);
        }

        public bool BetaFeedbackQ1A
        {
            get => _betaFeedbackQ1A;
            set => SetProperty(ref _betaFeedbackQ1A, value);
        }

        public bool BetaFeedbackQ1B
        {
            get => _betaFeedbackQ1B;
            set => SetProperty(ref _betaFeedbackQ1B, value);
        }

        public bool BetaFeedbackQ1C
        {
            get => _betaFeedbackQ1C;
            set => SetProperty(ref _betaFeedbackQ1C, value);
        }

        public bool BetaFeedbackQ1D
        {
            get => _betaFeedbackQ1D;
            set => SetProperty(ref _betaFeedbackQ1D, value);
        }

        public bool BetaFeedbackQ2A
        {
            get => _betaFeedbackQ2A;
            set => SetProperty(ref _betaFeedbackQ2A, value);
        }

        public bool BetaFeedbackQ2B
        {
            get => _betaFeedbackQ2B;
            set => SetProperty(ref _betaFeedbackQ2B, value);
        }

        public bool BetaFeedbackQ2C
        {
            get => _betaFeedbackQ2C;
            set => SetProperty(ref _betaFeedbackQ2C, value);
        }

        public bool BetaFeedbackQ2D
        {
            get => _betaFeedbackQ2D;
            set => SetProperty(ref _betaFeedbackQ2D, value);
        }

        public bool BetaFeedbackQ2E
        {
            get => _betaFeedbackQ2E;
            set => SetProperty(ref _betaFeedbackQ2E, value);
        }

        public string? BetaFeedbackQ3
        {
            get => _betaFeedbackQ3;
            set => SetProperty(ref _betaFeedbackQ3, value);
        }

        public string? BetaFeedbackComment
        {
            get => _betaFeedbackComment;
            set => SetProperty(ref _betaFeedbackComment, value);
        }

        public bool BetaFeedbackSend
        {
            get => _betaFeedbackSend;
            set => SetProperty(ref _betaFeedbackSend, value);
        }

        /// <summary>
        /// Each construction generates a new random Guid string, so two fresh instances get
        /// different ids. An earlier id survives only if it is assigned back through this setter.
        /// </summary>
        public string InstanceId
        {
            get => _instanceId;
            set => SetProperty(ref _instanceId, value);
        }

        #region Subscription
        /// <summary>
        /// Both subscription fields start false.
        /// </summary>
        private bool _checkSubscriptionSuspend = false;
        private bool _checkSubscriptionForceOnce = false;

        public bool CheckSubscriptionSuspend
        {
            get => _checkSubscriptionSuspend;
            set => SetProperty(ref _checkSubscriptionSuspend, value);
        }

        public bool SubscriptionWasActive
        {
            get => _checkSubscriptionForceOnce;
            set => SetProperty(ref _checkSubscriptionForceOnce, value);
        }

        /// <summary>
        /// Backed by _debugInactivePurchase, which has no initializer and so starts false.
        /// </summary>
        public bool DebugRequireSubscription
        {
            get => _debugInactivePurchase;
            set => SetProperty(ref _debugInactivePurchase, value);
        }
        #endregion

        /// <summary>
        /// Defaults for properties declared above. SetProperty compares against these values, so
        /// setting a property to its default raises no PropertyChanged.
        /// </summary>
        private decimal? _roundingRulesExample = 125.43m;
        private bool _debugMode = false;
        private bool _testAds = false;
        private bool _welcomeMessageShowed = false;
        private bool _debugShowWelcomeMessage = false;
        private string _displayedHints = string.Empty;
        private DateTimeOffset _lastHintDisplayedDate = DateTimeOffset.MinValue;
        /// <summary>
        /// Guid.NewGuid runs on every construction, including one whose id a later assignment
        /// overwrites.
        /// </summary>
        private string _instanceId = Guid.NewGuid().ToString();
        private decimal? _antiFraudExample = 135.87m;
        private bool _debugInactivePurchase;
        private bool _settingsMiscIsExpanded = true;
        private bool _moreCommunityIsExpanded = true;
    }
}

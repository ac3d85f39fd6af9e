/*
 * Read-only defaults for a new bill (currency and its decimal places, tax and tip percentages,
 * persons), decimal places for percentages, and whether the tip includes tax, with change
 * notification.
 */
using System.ComponentModel;

namespace Models
{
    public interface ISettings : INotifyPropertyChanged
    {
        bool IncludeTaxInTip { get; }
        int DecimalPartLengthTaxPercent { get; }
        int DecimalPartLengthTipPercent { get; }
        string DefaultCurrency { get; }
        int DefaultCurrencyDecimalPartLength { get; }
        decimal DefaultTaxPercent { get; }
        decimal DefaultTipPercent { get; }
        int DefaultNumberOfPersons { get; }
    }
}

/*
 * Read-only view of a bill: amounts without tax, with tax, tip and total as nullable decimals,
 * with their percentages, currency and its decimal places, number of persons and equal share, and
 * a note, image and analysis text.
 */
using System;

namespace Models
{
    public interface IBill : IDisposable
    {
        string Currency { get; }
        int CurrencyDecimalPartLength { get; }
        string Note { get; }
        decimal? BillWithoutTax { get; }
        decimal? TaxPercent { get; }
        decimal? Tax { get; }
        decimal? BillWithTax { get; }
        decimal? TipPercent { get; }
        decimal? Tip { get; }
        decimal? Total { get; }
        int NumberOfPersons { get; }
        decimal? EqualPerPerson { get; }
        string Id { get; }
        bool IsTaxIncludedInTip { get; }
        DateTimeOffset ModificationDate { get; }
        string AnalyzeResult { get; }
        string Image { get; }
    }
}

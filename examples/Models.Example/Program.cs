/*
 * Builds a bill from one Settings object, changes its inputs step by step and prints the amounts
 * after each step, then links two persons and prints the merged one. The bill is created from
 * settings, and settings is then changed while the bill is still in use. If 119 includes 19 % tax,
 * the amount without tax is 100.
 */
using System;
using Models;

namespace Models.Example
{
    public static class Program
    {
        public static void Main()
        {
            var settings = new Settings
            {
                DefaultCurrency = "EUR",
                DefaultCurrencyDecimalPartLength = 2,
                DecimalPartLengthTaxPercent = 1,
                DecimalPartLengthTipPercent = 1,
                DefaultTaxPercent = 19,
                DefaultTipPercent = 10,
                DefaultNumberOfPersons = 1
            };

            // The bill is IDisposable, and the using block disposes it after the three printed
            // steps.
            using (var bill = new Bill(settings))
            {
                bill.BillWithTax = 119;
                bill.NumberOfPersons = 3;
                Print("Bill 119 with 19 % tax, 10 % tip, 3 persons", bill);

                // Total is set directly after the bill amount, so the print shows the tip and
                // share as they stand with a fixed total.
                bill.Total = 140;
                Print("Total fixed at 140", bill);

                // The setting is changed on the live settings object, and TipPercent is set again
                // afterwards.
                settings.IncludeTaxInTip = true;
                bill.TipPercent = 10;
                Print("Tax included in the tip, tip 10 %", bill);
            }

            var anna = new Person { Name = "Anna", Share = 40, Paid = 50 };
            var ben = new Person { Name = "Ben", Share = 35, Paid = 20 };
            // Linking is done on anna, and the printed share, paid, change and share count show
            // the result.
            anna.Link(ben);
            Console.WriteLine($"{anna.Name} after linking {ben.Name}: share {anna.Share}, paid {anna.Paid}, change {anna.Change}, shares {anna.TotalNumberOfShares}");
        }

        private static void Print(string title, Bill bill)
        {
            Console.WriteLine(title);
            Console.WriteLine($"  without tax {bill.BillWithoutTax} {bill.Currency}, tax {bill.Tax} ({bill.TaxPercent} %), with tax {bill.BillWithTax}");
            Console.WriteLine($"  tip {bill.Tip} ({bill.TipPercent} %), total {bill.Total}, per person {bill.EqualPerPerson}");
        }
    }
}

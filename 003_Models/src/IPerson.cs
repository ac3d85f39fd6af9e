/*
 * A person with settable, nullable share and paid amounts and an observable collection of further
 * shares.
 */
using Helpers.MVVM;
using System;
using System.ComponentModel;

namespace Models
{
    public interface IPerson : INotifyPropertyChanged, IDisposable
    {
        decimal? Share { get; set; }
        decimal? Paid { get; set; }
        TrulyObservableCollection<IPerson> AdditionalShares { get; }
    }
}

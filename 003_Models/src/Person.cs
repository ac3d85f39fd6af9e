/*
 * Models one participant in a bill split: a share owed, an amount paid, and a collection of other
 * people merged into this one. Serialization is opt-in with one-letter JSON keys, so only Name,
 * Share, Paid, SequenceNumber and AdditionalShares are written, and Change and TotalNumberOfShares
 * are computed again on read. Link moves another person's amounts and merged people into this one.
 * The OnPropertyChanged override and the collection handler keep notifications for the derived
 * properties in step.
 */
using Helpers.MVVM;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Person : ModelBase, IPerson
    {
        [JsonProperty("a")]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        [JsonProperty("b")]
        public decimal? Share
        {
            get => _share;
            set
            {
                SetProperty(ref _share, value);
            }
        }

        [JsonProperty("c")]
        public decimal? Paid
        {
            get => _paid;
            set
            {
                SetProperty(ref _paid, value);
            }
        }

        [JsonProperty("d")]
        public int SequenceNumber
        {
            get => _sequenceNumber;
            set
            {
                SetProperty(ref _sequenceNumber, value);
            }
        }

        [JsonProperty("e")]
        public TrulyObservableCollection<IPerson> AdditionalShares { get; }

        /// <summary>
        /// Paid minus Share: paid 50 and share 42.5 give 7.5. The result is null if either amount
        /// is null.
        /// </summary>
        public decimal? Change
        {
            get => Paid - Share;
        }

        public int TotalNumberOfShares
        {
            // Counts this person plus everyone merged in, so three linked people give 4.
            get => AdditionalShares.Count + 1;
        }

        public Person()
        {
            // Share and Paid start at 0 rather than null, so Change and TransferShare give numbers
            // on a fresh instance.
            _share = 0;
            _paid = 0;

            AdditionalShares = new TrulyObservableCollection<IPerson>();
            AdditionalShares.CollectionChanged += AdditionalShares_CollectionChanged;
        }

        private void AdditionalShares_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(TotalNumberOfShares));
        }

        /// <summary>
        /// The call for Change re-enters this method and falls to the default branch, so the
        /// recursion stops after one extra event.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            switch (propertyName)
            {
                case nameof(Share):
                case nameof(Paid):
                    OnPropertyChanged(nameof(Change));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the source's amounts to this person and zeroes the source, which keeps the combined
        /// total: 10 and 15 become 25 and 0. A null on either side makes the sum null.
        /// </summary>
        public void TransferShare(IPerson source)
        {
            Share += source.Share;
            Paid += source.Paid;
            source.Share = 0;
            source.Paid = 0;
        }

        public void Link(IPerson source)
        {
            TransferShare(source);

            // The source's merged people are moved here before the source itself is added, so the
            // source ends up with no entries of its own.
            AdditionalShares.AddRange(source.AdditionalShares, true);
            source.AdditionalShares.RemoveRange(source.AdditionalShares, true);

            AdditionalShares.Add(source);
        }

        private string _name;
        private decimal? _share;
        private int _sequenceNumber;
        private decimal? _paid;

        #region IDisposable Support

        /// <summary>
        /// Sometimes uncoupled (processed) objects must be included in a serialized file. The easiest way is not to remove links when disposing.
        /// </summary>
        public bool ForceNoDispose { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (ForceNoDispose)
                return;

            if (disposing)
            {
                this.AdditionalShares.Clear();
            }

            AdditionalShares.CollectionChanged -= AdditionalShares_CollectionChanged;
        }

        ~Person()
        {
            // From the finalizer, disposing is false, so the collection is not cleared and only
            // the handler is detached.
            Dispose(false);
        }
        #endregion
    }
}

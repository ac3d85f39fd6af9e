/*
 * Tests the share bookkeeping of Person. One person's share and payment are moved to another.
 * Linking persons keeps shares one level deep in AdditionalShares. A linked person's change raises
 * a collection notice. JSON uses short keys, and Dispose empties the links. In both the transfer
 * and the JSON checks, Change is paid minus share.
 */
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Models.Tests
{
    public class PersonTests
    {
        [Fact]
        public void TransferShareMovesShareAndPaid()
        {
            var anna = new Person { Share = 40, Paid = 50 };
            var ben = new Person { Share = 35, Paid = 20 };

            // Ben's share and payment move to Anna: share 40 + 35 = 75 and paid 50 + 20 = 70, so
            // Change is 70 - 75 = -5. Ben's share is left at 0.
            anna.TransferShare(ben);

            Assert.Equal(75m, anna.Share);
            Assert.Equal(70m, anna.Paid);
            Assert.Equal(-5m, anna.Change);
            Assert.Equal(0m, ben.Share);
        }

        [Fact]
        public void LinkKeepsSharesOneLevelDeep()
        {
            var anna = new Person { Share = 10 };
            var ben = new Person { Share = 20 };
            var carl = new Person { Share = 30 };
            ben.Link(carl);

            // Ben already holds Carl. Linking Ben to Anna flattens this: Anna holds both directly,
            // with 10 + 20 + 30 = 60 over 3 shares, and Ben keeps none.
            anna.Link(ben);

            Assert.Equal(60m, anna.Share);
            Assert.Equal(3, anna.TotalNumberOfShares);
            Assert.Empty(ben.AdditionalShares);
            Assert.Equal(1, ben.TotalNumberOfShares);
        }

        [Fact]
        public void AdditionalShareChangeRaisesReset()
        {
            var anna = new Person();
            var ben = new Person();
            anna.AdditionalShares.Add(ben);
            NotifyCollectionChangedAction? action = null;
            anna.AdditionalShares.CollectionChanged += (s, e) => action = e.Action;

            // A change inside a linked person is reported as a Reset on the owner's collection.
            ben.Paid = 5;
            Assert.Equal(NotifyCollectionChangedAction.Reset, action);

            anna.AdditionalShares.Remove(ben);
            action = null;
            // Once removed, the person no longer notifies its old owner.
            ben.Paid = 6;
            Assert.Null(action);
        }

        [Fact]
        public void JsonUsesTheShortKeys()
        {
            var person = new Person { Name = "Anna", Share = 12.5m, Paid = 20, SequenceNumber = 2 };

            var json = JObject.Parse(JsonConvert.SerializeObject(person));

            // Exactly these five keys, in this order, are expected.
            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, json.Properties().Select(p => p.Name));
            var back = JsonConvert.DeserializeObject<Person>(json.ToString());
            Assert.Equal("Anna", back.Name);
            // Change is not given in the JSON but derived on reading: 20 - 12.5 = 7.5.
            Assert.Equal(7.5m, back.Change);
        }

        [Fact]
        public void DisposeEmptiesTheLinksUnlessForced()
        {
            var anna = new Person();
            anna.AdditionalShares.Add(new Person());
            // ForceNoDispose keeps the link list through Dispose.
            var kept = new Person { ForceNoDispose = true };
            kept.AdditionalShares.Add(new Person());

            anna.Dispose();
            kept.Dispose();

            Assert.Empty(anna.AdditionalShares);
            Assert.Single(kept.AdditionalShares);
        }
    }
}

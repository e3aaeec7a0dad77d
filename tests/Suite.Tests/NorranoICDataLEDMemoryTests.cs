/*
 * Checks the value semantics of an LED overall detail. Clone must give the copy its own LED-count
 * list, and Equals must compare the counts element by element, including list length and null.
 */
using Norrano.IC.Data.LED.Memory;
using Xunit;

namespace Suite.Tests
{
    public class NorranoICDataLEDMemoryTests
    {
        /// <summary>
        /// Builds a detail whose memory info holds the given LED counts in order, so each test sets
        /// up its data in one call.
        /// </summary>
        private static ICLedOverallDetail Detail(params int[] ledCounts)
        {
            ICLedOverallDetail detail = new ICLedOverallDetail();
            detail.MemoryInfo.LedCount.AddRange(ledCounts);
            return detail;
        }

        [Fact]
        public void Clone_copies_the_led_counts_into_a_list_of_its_own()
        {
            ICLedOverallDetail detail = Detail(8, 12);
            ICLedOverallDetail copy = (ICLedOverallDetail)detail.Clone();
            // The count is added to the original after cloning, so the copy stays at two entries
            // only if Clone did not share the list.
            detail.MemoryInfo.LedCount.Add(4);
            Assert.Equal(new[] { 8, 12 }, copy.MemoryInfo.LedCount);
        }

        [Fact]
        public void Equals_compares_values_and_led_counts()
        {
            ICLedOverallDetail detail = Detail(8, 12);
            Assert.True(detail.Equals((ICLedOverallDetail)detail.Clone()));
            // Same length with one differing value, then a shorter list; both must compare
            // unequal, and null must give false rather than an exception.
            Assert.False(detail.Equals(Detail(8, 10)));
            Assert.False(detail.Equals(Detail(8)));
            Assert.False(detail.Equals(null));
        }
    }
}

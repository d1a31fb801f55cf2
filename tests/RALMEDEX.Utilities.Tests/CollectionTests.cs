/*
 * Checks small helpers: the CRC-32 of bytes and strings, packing a firmware version string into a
 * long that orders like the string, rendering collections as text, sorting by a property
 * descriptor, and the add and remove events of ActiveUpdateList. Each test asserts exact outputs,
 * so a changed format or event payload shows up here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void Crc32OfTheCheckString()
        {
            // 0xCBF43926 is the standard CRC-32 check value for the ASCII string "123456789"; the
            // string overload must give the same.
            Assert.Equal(0xCBF43926u, Crc32.GetCrc32(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0xCBF43926u, Crc32.GetCrc32("123456789"));
            // An int element outside 0 to 255 cannot become a byte, so the int-array overload
            // throws OverflowException.
            Assert.Throws<OverflowException>(() => Crc32.GetCrc32(new[] { 256 }));
        }

        [Fact]
        public void FirmwareVersionsPackInStringOrder()
        {
            // The expected value holds the codes of "1", "." and "2" in 16-bit slots from the top,
            // with the fourth slot zero; only four characters fit, which is why "2.10.7" packs
            // like "2.10".
            Assert.Equal(0x0031002E00320000L, FirmwareVersionToLong.Query("1.2"));
            Assert.Equal(FirmwareVersionToLong.Query("2.10"), FirmwareVersionToLong.Query("2.10.7"));
            Assert.True(FirmwareVersionToLong.Query("1.9") < FirmwareVersionToLong.Query("2.0"));
        }

        [Fact]
        public void CollectionsRenderAsText()
        {
            Assert.Equal("(1, 2, 3)", ArrayToString.ArrayObjectToString(new[] { 1, 2, 3 }));
            Assert.Equal("[a|b]", ArrayToString.ArrayObjectToString(new List<string> { "a", "b" }, "[", "|", "]"));
            Assert.Equal("()", ArrayToString.ArrayObjectToString(new int[0]));
            // A null element renders as "<null>", and a string or a non-collection value renders
            // as its own text rather than as elements.
            Assert.Equal("(a, <null>)", ArrayToString.ArrayObjectToString(new[] { "a", null }));
            Assert.Equal("<null>", ArrayToString.ArrayObjectToString(null));
            Assert.Equal("abc", ArrayToString.ArrayObjectToString("abc"));
            Assert.Equal("42", ArrayToString.ArrayObjectToString(42));
        }

        [Fact]
        public void PropertyComparerSortsByTheProperty()
        {
            var words = new List<string> { "ccc", "a", "bb" };
            var length = TypeDescriptor.GetProperties(typeof(string))["Length"];
            words.Sort(new PropertyComparer<string>(length, ListSortDirection.Ascending));
            Assert.Equal(new[] { "a", "bb", "ccc" }, words);
            var comparer = new PropertyComparer<string>(length, ListSortDirection.Ascending);
            // SetPropertyAndDirection changes an existing comparer, here turning it to descending
            // length.
            comparer.SetPropertyAndDirection(length, ListSortDirection.Descending);
            words.Sort(comparer);
            Assert.Equal(new[] { "ccc", "bb", "a" }, words);

            var pairs = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>("a", 1), new KeyValuePair<string, int>("b", 2) };
            var pairProperties = TypeDescriptor.GetProperties(typeof(KeyValuePair<string, int>));
            var byValueThenKey = new PropertyComparer<KeyValuePair<string, int>>(pairProperties["Value"], ListSortDirection.Descending);
            byValueThenKey.SetPropertyAndDirection(pairProperties["Key"], ListSortDirection.Descending);
            pairs.Sort(byValueThenKey);
            Assert.Equal(new[] { "b", "a" }, pairs.Select(p => p.Key));
        }

        [Fact]
        public void ActiveUpdateListReportsTheItemsOfEachChange()
        {
            var list = new ActiveUpdateList<int>();
            var events = new List<string>();
            list.OnItemsAdded += (sender, args) => events.Add("+" + string.Join(",", args.Items));
            list.OnItemsRemoved += (sender, args) => events.Add("-" + string.Join(",", args.Items));

            list.Add(1);
            list.AddRange(new[] { 2, 3, 4, 5, 6 });
            list.InsertRange(0, new[] { 7, 8 });
            list.Remove(3);
            list.Remove(99);
            list.RemoveAll(i => i % 2 == 0);
            list.RemoveAt(0);
            list.AddRange(new[] { 9, 10, 11 });
            list.RemoveRange(1, 2);
            list.Clear();

            // Each event lists one call's items in list order: after InsertRange the list is
            // 7,8,1,2,3,4,5,6, so Remove(3) gives "-3", the absent 99 still raises an empty
            // removal, RemoveAll takes 8,2,4,6, RemoveAt(0) takes 7, and RemoveRange(1, 2) on
            // 1,5,9,10,11 takes 5 and 9.
            Assert.Equal(new[] { "+1", "+2,3,4,5,6", "+7,8", "-3", "-", "-8,2,4,6", "-7", "+9,10,11", "-5,9", "-1,10,11" }, events);
            Assert.Empty(list);
            Assert.Throws<ExceptionalList<int>.Exception>(() => list.RemoveAt(0));
        }
    }
}

/*
 * Checks that FileNameComparer orders names by their number, so Chap2 comes before Chap10, and
 * puts an empty name first.
 */
using System.Collections.Generic;
using RendaNia.Common;
using Xunit;

namespace RendaNia.Tests
{
    public class FileNameComparerTests
    {
        [Fact]
        public void OrdersChaptersByNumberWithAnEmptyNameFirst()
        {
            var names = new List<string> { "Chap10", "Chap2", "", "Chap1" };
            names.Sort(new FileNameComparer());
            Assert.Equal(new[] { "", "Chap1", "Chap2", "Chap10" }, names);
        }
    }
}

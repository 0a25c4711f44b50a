using System.Reflection;
using Xunit;

namespace InstHost.Tests
{
    public class VersionCompareTests
    {
        private static int Compare(string a, string b)
        {
            return (int)typeof(InstallerWizardForm).GetMethod("Compare", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { a, b });
        }

        [Fact]
        public void Compare_OrdersVersionsAndSuffixes()
        {
            Assert.Equal(0, Compare("1.0.0", "1.0.0"));
            Assert.True(Compare("1.2.0", "1.10.0") < 0);
            Assert.True(Compare("1.0.0", "1.0.0-beta") > 0);
            Assert.True(Compare("1.0.0-alpha", "1.0.0") < 0);
            Assert.True(Compare("1.0.0-alpha", "1.0.0-beta") < 0);
        }
    }
}

/*
 * Checks that CalculateSHA256Hash returns the SHA-256 digest of a string as 64 upper-case hex
 * characters.
 */
using Xunit;
using ZENLELIX.Common;

namespace EvtaTro.Tests.Common
{
    public class ExtensionMethodsTests
    {
        [Fact]
        public void CalculateSHA256Hash_GivesTheUppercaseHexDigest()
        {
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", "abc".CalculateSHA256Hash());
        }
    }
}

/*
 * Checks that RijndaelSimple turns a string with umlauts into cipher text that hides the plain
 * text and decrypts back to it, and that decrypting text it did not produce throws.
 */
using System;
using torlaNia.Crypto;
using Xunit;

namespace torlaNia.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void EncryptsAndDecryptsBack()
        {
            string cipher = RijndaelSimple.Encrypt("geheim öäü");
            Assert.DoesNotContain("geheim", cipher);
            Assert.Equal("geheim öäü", RijndaelSimple.Decrypt(cipher));
        }

        [Theory]
        [InlineData("geheim")]                      // not Base64
        [InlineData("AAAAAAAAAAAAAAAAAAAAAA==")]    // Base64, but not its cipher
        public void DecryptThrowsOnOtherText(string text)
        {
            // ThrowsAny also accepts derived exception types, so either failure passes.
            Assert.ThrowsAny<Exception>(() => RijndaelSimple.Decrypt(text));
        }
    }
}

/*
 * Exercises SecurityUtils: passphrase encryption and decryption, the random string generators,
 * SHA-256 hashing, the password rules and SecureString wrapping. Each test calls the static
 * helpers directly and checks only their observable output.
 */
using Calrara.Fx.Utilities;
using System.Security.Cryptography;
using Xunit;

namespace Calrara.Fx.Tests.Utilities
{
    public class SecurityUtilsTests
    {
        [Fact]
        public void EncryptThenDecryptWithThePassphrase()
        {
            var cipher = SecurityUtils.Encrypt("hello æøå", "pass");

            // Encrypting the same text twice gives different ciphers, so each call adds fresh
            // randomness, yet decryption with the right passphrase still recovers the non-ASCII
            // text.
            Assert.NotEqual(cipher, SecurityUtils.Encrypt("hello æøå", "pass"));
            Assert.Equal("hello æøå", SecurityUtils.Decrypt(cipher, "pass"));
            // A wrong key usually breaks the padding; when the padding happens to pass, the text is garbage.
            string wrong;
            try { wrong = SecurityUtils.Decrypt(cipher, "wrong"); } catch (CryptographicException) { wrong = null; }
            Assert.NotEqual("hello æøå", wrong);
        }

        [Fact]
        public void RandomStringsHaveTheirLengthAndOnlyLettersAndDigits()
        {
            var secret = SecurityUtils.GenerateSecret();
            var tokenKey = SecurityUtils.GenerateTokenKey();
            var random = SecurityUtils.GenerateRandomString(charLength: 200);

            Assert.Equal(32, secret.Length);
            // The token key length is bounded rather than fixed, so any length from 60 to 86
            // passes.
            Assert.InRange(tokenKey.Length, 60, 86);
            Assert.Equal(200, random.Length);
            Assert.All(new[] { secret, tokenKey, random }, s => Assert.Matches("^[A-Za-z0-9]+$", s));
        }

        [Fact]
        public void Sha256IsLowercaseHex()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", SecurityUtils.ComputeSha256Hash("abc"));
        }

        /// <summary>
        /// Each failing row breaks one rule: an underscore does not count as a special character,
        /// and the other rows lack an uppercase letter, a lowercase letter, a digit or length (five
        /// characters fail). Null returns false instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("Abcdef1!", true)]
        [InlineData("Abcdef1_", false)]
        [InlineData("abcdef1!", false)]
        [InlineData("ABCDEF1!", false)]
        [InlineData("Abcdefg!", false)]
        [InlineData("Abc1!", false)]
        [InlineData(null, false)]
        public void ValidatePasswordNeedsEveryRule(string password, bool valid)
        {
            Assert.Equal(valid, SecurityUtils.ValidatePassword(password));
        }

        [Fact]
        public void SecureStringRoundTrip()
        {
            var secure = SecurityUtils.BuildSecureString("s3cret");

            Assert.True(secure.IsReadOnly());
            // DecryptSecureString passes the plain text to the callback and returns the callback's
            // result; an empty string builds no SecureString at all.
            Assert.Equal("s3cret!", SecurityUtils.DecryptSecureString(secure, s => s + "!"));
            Assert.Null(SecurityUtils.BuildSecureString(""));
        }
    }
}

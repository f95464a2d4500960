/*
 * Checks that EncryptionHelper round-trips a password: the cipher text differs from the input and
 * decrypts back to it, while null encrypts to an empty string.
 */
namespace Common.Tests
{
    using Torrador.Healthcare.Spark.Common;
    using Xunit;

    public class EncryptionHelperTests
    {
        [Fact]
        public void DecryptReturnsWhatEncryptWasGiven()
        {
            var cipher = EncryptionHelper.Encrypt("P@ssw0rd!");

            Assert.NotEqual("P@ssw0rd!", cipher);
            Assert.Equal("P@ssw0rd!", EncryptionHelper.Decrypt(cipher));
            Assert.Equal(string.Empty, EncryptionHelper.Encrypt(null));
        }
    }
}

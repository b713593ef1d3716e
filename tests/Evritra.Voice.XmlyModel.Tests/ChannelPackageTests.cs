/*
 * Tests the encryption helper and the package framing: an 8-byte header followed by content, read
 * back through GetHeader and both UnpackageBuffer overloads. EncryptHelper is one shared instance,
 * so tests that set a key rely on Dispose clearing it.
 */
using System;
using System.Linq;
using System.Text;
using Evritra.Voice.XmlyModel.Channel;
using Xunit;

namespace Evritra.Voice.XmlyModel.Tests
{
    public class ChannelPackageTests : IDisposable
    {
        public void Dispose()
        {
            // Clears the key so that later tests, which use the same EncryptHelper instance, start
            // without encryption.
            EncryptHelper.Instance.SetKey(null);
        }

        [Fact]
        public void EncryptHelperRoundTripsPassesThroughWithoutKeyAndRejectsAnotherKey()
        {
            var plain = Encoding.UTF8.GetBytes("hello");

            // AES-256 with the key SHA-256("secret"), ECB, PKCS7
            EncryptHelper.Instance.SetKey("secret");
            var encrypted = EncryptHelper.Instance.Encrypt(plain);
            Assert.Equal("2B4D2165BBF90AA80E583F8C86DE7B4F", BitConverter.ToString(encrypted).Replace("-", ""));
            Assert.Equal(plain, EncryptHelper.Instance.Decrypt(encrypted));

            EncryptHelper.Instance.SetKey("other key");
            // Decrypting with a different key yields null rather than bytes or an exception.
            Assert.Null(EncryptHelper.Instance.Decrypt(encrypted));

            EncryptHelper.Instance.SetKey(null);
            // With no key, both directions return the very same array, not a copy.
            Assert.Same(plain, EncryptHelper.Instance.Encrypt(plain));
            Assert.Same(encrypted, EncryptHelper.Instance.Decrypt(encrypted));
        }

        [Fact]
        public void PackageBufferWritesHeaderAndContentThatUnpackageReadsBack()
        {
            var content = Encoding.UTF8.GetBytes("hello");
            var package = ChannelPackage.PackageBuffer(1, 0, VoiceChannel.FLAG_APP, content, content.Length);

            Assert.Equal(8, ChannelPackage.HeaderSize);
            // The header is the flag, type 1, encrypt 0 and reserve 0, followed by the content
            // length 5 as a little-endian Int32.
            Assert.Equal(new byte[] { 0x37, 1, 0, 0, 5, 0, 0, 0 }, package.Take(8).ToArray());
            Assert.Equal(content, package.Skip(8).ToArray());

            var header = ChannelPackage.GetHeader(package);
            Assert.Equal(VoiceChannel.FLAG_APP, header.flag);
            Assert.Equal(5, header.contentLength);
            Assert.Equal(content, ChannelPackage.UnpackageBuffer(package));
            Assert.Equal(content, ChannelPackage.UnpackageBuffer(header, package));

            // A package one byte shorter than its declared length unpacks to null under both
            // overloads.
            Assert.Null(ChannelPackage.UnpackageBuffer(package.Take(package.Length - 1).ToArray()));
            Assert.Null(ChannelPackage.UnpackageBuffer(header, package.Take(package.Length - 1).ToArray()));
        }

        [Fact]
        public void EncryptedPackageCarriesCipherTextAndUnpacksToPlainText()
        {
            EncryptHelper.Instance.SetKey("secret");
            var content = Encoding.UTF8.GetBytes("hello");
            var package = ChannelPackage.PackageBuffer(1, 1, VoiceChannel.FLAG_APP, content, content.Length);

            var header = ChannelPackage.GetHeader(package);
            Assert.Equal(1, header.encrypt);
            // Under PKCS7, five plaintext bytes pad to one 16-byte AES block, and the header
            // length counts the cipher text rather than the plain text.
            Assert.Equal(16, header.contentLength);
            Assert.Equal(package.Length - 8, header.contentLength);
            Assert.Equal(content, ChannelPackage.UnpackageBuffer(package));
            Assert.Equal(content, ChannelPackage.UnpackageBuffer(header, package));
        }
    }
}

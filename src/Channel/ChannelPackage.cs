/*
 * Frames byte payloads for the voice channel as an 8-byte packed header followed by the content,
 * and reverses that framing. PackageBuffer can encrypt the content through the shared
 * EncryptHelper instance before it writes the header. The unpack methods copy the content back out
 * and decrypt it when the header's encrypt byte is 1. GetHeader turns raw bytes into a header, so
 * a reader can check the declared length before the whole frame has arrived.
 */
using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.XmlyModel.Channel
{
    /// <summary>
    /// Pack = 1 removes padding, so the four single bytes plus the Int32 make a fixed 8-byte
    /// layout. The Int32 is marshalled in the machine's byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    struct ChannelPackageHeader
    {
        public byte flag; //校验值
        public byte type; //数据类型 1 -> string 数据
        public byte encrypt;//加密方式, 0 clear data(明文), 1 aes encrypt(AES加密数据)
        public byte reserve0;
        public Int32 contentLength; //数据长度
    };

    class ChannelPackage
    {
        public static Int32 HeaderSize = Marshal.SizeOf(typeof(ChannelPackageHeader));

        /// <summary>
        /// The header length is that of the array actually packed. With encrypt 1 it is the
        /// ciphertext length, so 5 plain bytes become 16 under PKCS7. Otherwise length is ignored
        /// and the whole content array is copied. reserve0 stays 0.
        /// </summary>
        public static byte[] PackageBuffer(byte type, byte encrypt, byte flag, byte[] content, Int32 length)
        {
            if (encrypt == 1)
            {
                content = EncryptHelper.Instance.Encrypt(content, length);
            }
            byte[] package = new byte[ChannelPackage.HeaderSize + content.Length];

            ChannelPackageHeader header = new ChannelPackageHeader();
            header.flag = flag;
            header.type = type;
            header.encrypt = encrypt;
            header.contentLength = content.Length;

            IntPtr dataBuffer = Marshal.AllocHGlobal(HeaderSize);

            Marshal.StructureToPtr(header, dataBuffer, false);

            Marshal.Copy(dataBuffer, package, 0, ChannelPackage.HeaderSize);

            Marshal.FreeHGlobal(dataBuffer);

            Buffer.BlockCopy(content, 0, package, ChannelPackage.HeaderSize, content.Length);

            return package;
        }

        /// <summary>
        /// Returns null when the buffer cannot hold the declared content: contentLength 16 in a
        /// 20-byte buffer fails because 20 &lt; 8 + 16. A failed decrypt also yields null.
        /// </summary>
        public static byte[] UnpackageBuffer(ChannelPackageHeader hdr, byte[] buffer)
        {
            if (buffer.Length < ChannelPackage.HeaderSize + hdr.contentLength)
            {
                return null;
            }

            byte[] content = new byte[hdr.contentLength];

            Buffer.BlockCopy(buffer, ChannelPackage.HeaderSize, content, 0, hdr.contentLength);

            if (hdr.encrypt == 1)
            {
                content = EncryptHelper.Instance.Decrypt(content);
            }

            return content;
        }

        public static byte[] UnpackageBuffer(byte[] buffer)
        {
            ChannelPackageHeader hdr = GetHeader(buffer);
            if (buffer.Length < HeaderSize + hdr.contentLength)
            {
                return null;
            }

            byte[] content = new byte[hdr.contentLength];

            Buffer.BlockCopy(buffer, ChannelPackage.HeaderSize, content, 0, hdr.contentLength);

            if (hdr.encrypt == 1)
            {
                content = EncryptHelper.Instance.Decrypt(content, -1);
            }

            return content;
        }

        /// <summary>
        /// A buffer shorter than HeaderSize yields a default header with every field 0 rather than
        /// an exception.
        /// </summary>
        public static ChannelPackageHeader GetHeader(byte[] hdrBuf)
        {
            ChannelPackageHeader header = new ChannelPackageHeader();

            if (hdrBuf.Length >= ChannelPackage.HeaderSize)
            {
                IntPtr buf = Marshal.AllocHGlobal(ChannelPackage.HeaderSize);
                Marshal.Copy(hdrBuf, 0, buf, ChannelPackage.HeaderSize);
                header = (ChannelPackageHeader)Marshal.PtrToStructure(buf, typeof(ChannelPackageHeader));
                Marshal.FreeHGlobal(buf);
            }

            return header;
        }

    }
}

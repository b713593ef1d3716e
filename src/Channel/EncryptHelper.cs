/*
 * Holds one shared AES cipher used to encrypt and decrypt channel payloads. SetKey must run before
 * Encrypt or Decrypt change anything. Until a key is set, or after SetKey(null), both return their
 * input array unchanged. Instance hands every caller the same object, so a key set through it
 * applies to all framing done by ChannelPackage.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Evritra.Voice.XmlyCommon;

namespace Evritra.Voice.XmlyModel.Channel
{
    public class EncryptHelper
    {
        private RijndaelManaged aesManage;

        #region singelton  
        private static EncryptHelper _sInstance;
        private static object _instanceLock = new object();
        /// <summary>
        /// Created on first access. The second null check inside the lock keeps two racing threads
        /// from each creating an instance.
        /// </summary>
        public static EncryptHelper Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new EncryptHelper();
                        }
                    }
                }
                return _sInstance;
            }
        }
        #endregion

        public EncryptHelper()
        {

        }

        /// <summary>
        /// The 32-byte SHA-256 digest of the UTF-8 key becomes the AES-256 key. The first 16 of the
        /// 20 SHA-1 digest bytes become the IV.
        /// </summary>
        public void SetKey(string key)
        {
            if (key == null)
            {
                this.aesManage = null;
                return;
            }
            byte[] byKey = Encoding.UTF8.GetBytes(key);
            SHA256Managed Sha256 = new SHA256Managed();
            byte[] key256 = Sha256.ComputeHash(byKey);

            SHA1Managed SHA1 = new SHA1Managed();
            byte[] iv = SHA1.ComputeHash(byKey);
            iv = iv.Take(16).ToArray();

            aesManage = new RijndaelManaged();
            aesManage.KeySize = 256;
            aesManage.Key = key256;
            aesManage.BlockSize = 128;
            aesManage.IV = iv;
            aesManage.Mode = CipherMode.ECB;
            aesManage.Padding = PaddingMode.PKCS7;
        }


        /// <summary>
        /// Encrypts the first length bytes, or the whole array when length is negative. PKCS7
        /// always pads, so 5 bytes give 16 and 16 bytes give 32.
        /// </summary>
        public byte[] Encrypt(byte[] data, int length=-1)
        {
            if (aesManage == null)
                return data;

            if (length < 0)
                length = data.Length;
            ICryptoTransform encryptor = aesManage.CreateEncryptor();
            byte[] result = encryptor.TransformFinalBlock(data, 0, length);
            encryptor.Dispose();

            return result;
        }

        /// <summary>
        /// Any failure, such as bad padding or a length that is not a multiple of 16, is logged as
        /// a warning and turns into a null result.
        /// </summary>
        public byte[] Decrypt(byte[] data, int length=-1)
        {
            if (aesManage == null)
                return data;

            if (length < 0)
                length = data.Length;

            try
            {
                ICryptoTransform decryptor = this.aesManage.CreateDecryptor();
                byte[] result = decryptor.TransformFinalBlock(data, 0, length);
                decryptor.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn("EncryptHelper", "Decrypt", ex.Message);
            }

            return null;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SolroNo.Core.Security
{
    /// <summary>
    /// The cryptographic parts of one encrypted payload, each in its own container.
    /// </summary>
    public struct PayloadComponents
    {
        public byte[] schema;
        public byte[] options;
        public byte[] salt;
        public byte[] hmacSalt;
        public byte[] iv;
        public byte[] ciphertext;
        public byte[] hmac;
    }

    /// <summary>
    /// The settings and steps shared by encryption and decryption: each schema picks its options,
    /// AES mode and HMAC, keys come from the password through PBKDF2, and the header is
    /// schema | options | salt | HMAC salt | IV.
    /// </summary>
    public abstract class Cryptor
    {
        protected const int pbkdf2_iterations = 10000;
        protected const int pbkdf2_keyLength = 32;
        protected const Pbkdf2Prf pbkdf2_prf = Pbkdf2Prf.SHA1;

        protected Options options;
        protected AesMode aesMode;
        protected HmacAlgorithm hmac_algorithm;
        protected bool hmac_includesHeader;

        /// <summary>
        /// Turns text into bytes before encryption and back after decryption.
        /// </summary>
        public Encoding TextEncoding { get; set; } = Encoding.UTF8;

        protected void configureSettings(Schema schemaVersion)
        {
            switch (schemaVersion)
            {
                case Schema.V0:
                    options = Options.V0;
                    aesMode = AesMode.CTR;
                    hmac_algorithm = HmacAlgorithm.SHA1;
                    hmac_includesHeader = false;
                    break;
                case Schema.V1:
                    options = Options.V1;
                    aesMode = AesMode.CBC;
                    hmac_algorithm = HmacAlgorithm.SHA1;
                    hmac_includesHeader = false;
                    break;
                default:
                    options = Options.V1;
                    aesMode = AesMode.CBC;
                    hmac_algorithm = HmacAlgorithm.SHA256;
                    hmac_includesHeader = true;
                    break;
            }
        }

        protected byte[] generateKey(byte[] salt, string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, pbkdf2_iterations))
            {
                return pbkdf2.GetBytes(pbkdf2_keyLength);
            }
        }

        /// <summary>
        /// AES in counter mode: the IV is the first counter block, counted up as a little-endian
        /// number, and the ciphertext is as long as the plaintext.
        /// </summary>
        protected byte[] encryptAesCtrLittleEndianNoPadding(byte[] plaintext, byte[] key, byte[] iv)
        {
            var counter = (byte[])iv.Clone();
            var output = new byte[plaintext.Length];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                using (var encryptor = aes.CreateEncryptor(key, null))
                {
                    var keystream = new byte[counter.Length];
                    for (int offset = 0; offset < plaintext.Length; offset += counter.Length)
                    {
                        encryptor.TransformBlock(counter, 0, counter.Length, keystream, 0);
                        for (int i = 0; i < counter.Length && offset + i < plaintext.Length; i++)
                        {
                            output[offset + i] = (byte)(plaintext[offset + i] ^ keystream[i]);
                        }
                        for (int i = 0; i < counter.Length; i++)
                        {
                            if (++counter[i] != 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return output;
        }

        protected byte[] generateHmac(PayloadComponents components, string password)
        {
            var message = new List<byte>();
            if (hmac_includesHeader)
            {
                message.AddRange(assembleHeader(components));
            }
            message.AddRange(components.ciphertext);

            var key = generateKey(components.hmacSalt, password);
            using (HMAC hmac = hmac_algorithm == HmacAlgorithm.SHA256 ? (HMAC)new HMACSHA256(key) : new HMACSHA1(key))
            {
                return hmac.ComputeHash(message.ToArray());
            }
        }

        protected byte[] assembleHeader(PayloadComponents components)
        {
            return components.schema
                .Concat(components.options)
                .Concat(components.salt)
                .Concat(components.hmacSalt)
                .Concat(components.iv)
                .ToArray();
        }
    }
}

/*
 * Encrypts a string with a password and returns it as Base64. It configures settings from the
 * schema version, draws fresh random salts and an IV, derives a key from the password and salt,
 * encrypts in the selected AES mode and computes an HMAC over the parts. It then joins header,
 * ciphertext and HMAC in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolroNo.Core.Security
{
    public class Encryptor : Cryptor, IEncryptor
    {
        /// <summary>
        /// Used by the two-argument Encrypt when the caller names no schema.
        /// </summary>
        private Schema defaultSchemaVersion = Schema.V2;

        public string Encrypt(string plaintext, string password)
        {
            return this.Encrypt(plaintext, password, this.defaultSchemaVersion);
        }

        public string Encrypt(string plaintext, string password, Schema schemaVersion)
        {
            // Called first, ahead of every read of options and aesMode below.
            this.configureSettings(schemaVersion);

            var plaintextBytes = TextEncoding.GetBytes(plaintext);

            var components = new PayloadComponents(); // Separates out cryptographic components into their own containers

            // Each value is a single byte, so it must fit in 0 to 255.
            components.schema = new byte[] { (byte)schemaVersion };
            components.options = new byte[] { (byte)this.options };
            // Each call draws new salts and a new IV, so the same text and password give different
            // output every time.
            components.salt = this.generateRandomBytes(8);
            components.hmacSalt = this.generateRandomBytes(8);
            components.iv = this.generateRandomBytes(16);

            // Derive the symmetric key from the password and salt
            var symmetricKey = this.generateKey(components.salt, password);

            // Apply the configured AES mode
            switch (aesMode)
            {
                case AesMode.CTR:
                    components.ciphertext = this.encryptAesCtrLittleEndianNoPadding(plaintextBytes, symmetricKey, components.iv);
                    break;
                case AesMode.CBC:
                    // PKCS7 pads up to a whole 16-byte block, so a 20-byte plaintext gives 32
                    // bytes and a 16-byte one also gives 32.
                    components.ciphertext = this.encryptAesCbcPkcs7(plaintextBytes, symmetricKey, components.iv);
                    break;
            }

            // HMAC the cryptographic parameters and ciphertext
            components.hmac = this.generateHmac(components, password);

            // Assemble the final encrypted payload to return to the user
            var output = new System.Collections.Generic.List<byte>();
            // A reader must split the decoded bytes in this same order: header first, then
            // ciphertext, then the HMAC at the end.
            output.AddRange(assembleHeader(components));
            output.AddRange(components.ciphertext);
            output.AddRange(components.hmac);

            return Convert.ToBase64String(output.ToArray());
        }

        private byte[] encryptAesCbcPkcs7(byte[] plaintext, byte[] key, byte[] iv)
        {
            using (var aesCbc = Aes.Create())
            {
                aesCbc.Mode = CipherMode.CBC;
                aesCbc.Padding = PaddingMode.PKCS7;
                var encryptor = aesCbc.CreateEncryptor(key, iv);

                using (var memoryStream = new MemoryStream())
                {
                    // Disposing the crypto stream writes the final padded block, so the array is
                    // read only after it closes.
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plaintext, 0, plaintext.Length);
                    }
                    return memoryStream.ToArray();
                }
            }
        }

        private byte[] generateRandomBytes(int length)
        {
            var bytes = new byte[length];
            // A new generator fills the whole array on every call.
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
                return bytes;
            }
        }
    }
}

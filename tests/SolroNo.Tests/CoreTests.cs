/*
 * Checks the core library. Payloads from Encryptor are read back by a local Decrypt that derives
 * the keys from the password, checks the HMAC and then decrypts, so each schema's byte layout is
 * tested from the outside. Other tests cover Response state, claims-to-user mapping, email
 * validation, resource lookups, random codes and language-to-culture mapping. Decrypt reports a
 * failed HMAC through an xUnit assertion, and that failure is what the wrong-password check
 * catches.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using SolroNo.Core;
using SolroNo.Core.Constants;
using SolroNo.Core.Extensions;
using SolroNo.Core.Models;
using SolroNo.Core.Resources;
using SolroNo.Core.Security;
using Xunit;

namespace SolroNo.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Reads a payload the way its holder of the password would: header, ciphertext, HMAC.
        /// </summary>
        private static string Decrypt(string base64, string password, out byte[] header)
        {
            var data = Convert.FromBase64String(base64);
            // Byte 0 is the schema and byte 1 the options. Bytes 2–9 are the key salt, 10–17 the
            // HMAC salt and 18–33 the IV, so the header is 34 bytes.
            var schema = (Schema)data[0];
            header = data.Take(34).ToArray();
            var salt = data.Skip(2).Take(8).ToArray();
            var hmacSalt = data.Skip(10).Take(8).ToArray();
            var iv = data.Skip(18).Take(16).ToArray();
            // V2 and later end with a 32-byte HMAC-SHA256, while V0 and V1 end with a 20-byte
            // HMAC-SHA1. The comparison relies on the enum's order.
            int hmacLength = schema >= Schema.V2 ? 32 : 20;
            // Whatever lies between the header and the HMAC is ciphertext. For the 41-character
            // text in the theory, a V0 payload is 34+41+20 = 95 bytes and a V3 one is 34+48+32 =
            // 114, with CBC padding to 48.
            var ciphertext = data.Skip(34).Take(data.Length - 34 - hmacLength).ToArray();
            var hmac = data.Skip(data.Length - hmacLength).ToArray();

            var hmacKey = Rfc2898DeriveBytes.Pbkdf2(password, hmacSalt, 10000, HashAlgorithmName.SHA1, 32);
            // From V2 on, the header is signed too, so a changed schema byte or salt fails the
            // check; earlier schemas sign only the ciphertext.
            var signed = schema >= Schema.V2 ? header.Concat(ciphertext).ToArray() : ciphertext;
            var expected = schema >= Schema.V2 ? HMACSHA256.HashData(hmacKey, signed) : HMACSHA1.HashData(hmacKey, signed);
            // A wrong password gives a different HMAC key and fails here with EqualException,
            // before any decryption is tried.
            Assert.Equal(expected, hmac);

            // The AES key uses the same PBKDF2 settings as the HMAC key but its own salt.
            var key = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA1, 32);
            using var aes = Aes.Create();
            aes.Key = key;
            // V0 is CTR mode built by hand: each 16-byte counter block is encrypted with ECB and
            // XORed into the ciphertext.
            if (schema == Schema.V0)
            {
                var plain = new byte[ciphertext.Length];
                var counter = (byte[])iv.Clone();
                for (int offset = 0; offset < ciphertext.Length; offset += 16)
                {
                    var block = aes.EncryptEcb(counter, PaddingMode.None);
                    // The bound on offset+i lets a last partial block through: 41 bytes run blocks
                    // at 0, 16 and 32, and the last one uses 9 bytes.
                    for (int i = 0; i < 16 && offset + i < ciphertext.Length; i++)
                        plain[offset + i] = (byte)(ciphertext[offset + i] ^ block[i]);
                    // Increments the counter with byte 0 as the least significant byte; a byte
                    // that wraps to 0 carries into the next.
                    for (int i = 0; i < 16 && ++counter[i] == 0; i++) { }
                }
                return System.Text.Encoding.UTF8.GetString(plain);
            }
            // The other schemas use CBC with the default PKCS7 padding, so their ciphertext must
            // be a multiple of 16 bytes.
            return System.Text.Encoding.UTF8.GetString(aes.DecryptCbc(ciphertext, iv));
        }

        [Fact]
        public void EncryptedTextVerifiesAndDecryptsWithThePassword()
        {
            var text = "A longer text than one AES block, with æøå in it.";
            // Encrypt without a schema is expected to write V2 with Options V1, as the header
            // check below requires.
            var encrypted = new Encryptor().Encrypt(text, "secret");

            Assert.Equal(text, Decrypt(encrypted, "secret", out var header));
            Assert.Equal(new byte[] { (byte)Schema.V2, (byte)Options.V1 }, header.Take(2));
            // Two encryptions of the same text with the same password must give different output.
            Assert.NotEqual(encrypted, new Encryptor().Encrypt(text, "secret"));
            Assert.Throws<Xunit.Sdk.EqualException>(() => Decrypt(encrypted, "wrong", out _));
        }

        /// <summary>
        /// Each schema is paired with the options byte it should write; only V0 uses Options.V0.
        /// </summary>
        [Theory]
        [InlineData(Schema.V0, Options.V0)]
        [InlineData(Schema.V1, Options.V1)]
        [InlineData(Schema.V3, Options.V1)]
        public void EachSchemaWritesItsOwnHeaderAndStillDecrypts(Schema schema, Options options)
        {
            var encrypted = new Encryptor().Encrypt("forty-two characters of plain text here!!", "pw", schema);

            Assert.Equal("forty-two characters of plain text here!!", Decrypt(encrypted, "pw", out var header));
            Assert.Equal(new byte[] { (byte)schema, (byte)options }, header.Take(2));
        }

        [Fact]
        public void ResponseFailValidationAndCopyCarryTheState()
        {
            // An empty JSON object deserializes to a successful Response.
            Assert.True(Newtonsoft.Json.JsonConvert.DeserializeObject<Response>("{}").IsSuccess);

            var failed = new Response<int>().Fail("broken");
            Assert.False(failed.IsSuccess);
            Assert.Equal("broken", failed.ErrorMessage);

            var invalid = new Response<int>().AddValidationError("Email", "required");
            Assert.False(invalid.IsSuccess);
            var error = Assert.Single(invalid.ValidationErrors);
            // FriendlyMessage defaults to an empty string, not null.
            Assert.Equal(("Email", "required", ""), (error.Property, error.Message, error.FriendlyMessage));

            // Copy carries the failure over and prefixes each property with the given name and a
            // dot, while the source error keeps its own property name.
            var copy = new Response<string>().Copy(invalid, "User");
            Assert.False(copy.IsSuccess);
            Assert.Equal("User.Email", Assert.Single(copy.ValidationErrors).Property);
            Assert.Equal("Email", error.Property);
        }

        [Fact]
        public void ClaimsUserPrefersSubAndName()
        {
            // Both kinds of id claim and both kinds of name claim are present: sub wins over
            // NameIdentifier, and name wins over username.
            var both = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, "1"), new Claim("sub", "2"),
                new Claim("username", "fallback"), new Claim("name", "Ann"),
            }));
            var user = new ClaimsPrincipalUser(both).User;
            Assert.Equal((2L, "Ann"), (user.Id, user.UserName));

            // Without sub and name, the user falls back to NameIdentifier and username, with the
            // Id parsed as a long.
            var fallback = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, "7"), new Claim("username", "bob"),
            }));
            user = new ClaimsPrincipalUser(fallback).User;
            Assert.Equal((7L, "bob"), (user.Id, user.UserName));
        }

        [Theory]
        [InlineData("ann@example.com", true)]
        [InlineData("not an email", false)]
        [InlineData("", false)]
        public void IsValidEmail(string email, bool valid)
        {
            Assert.Equal(valid, email.IsValidEmail());
        }

        [Fact]
        public void CulturedStringReadsTheErrorsResource()
        {
            Assert.Equal("Invalid email.", Errors.InvalidEmail);
            // The Danish lookup by key and resource base name is expected to give the same text as
            // the property.
            Assert.Equal(Errors.InvalidLogin,
                Core.Extensions.Helpers.CulturedString<Errors>(LanguageType.Danish, "InvalidLogin", "SolroNo.Core.Resources.Errors"));
            // The forgot-password message holds a {0} placeholder for formatting.
            Assert.Contains("{0}", EmailTemplates.ForgotPasswordEmailMessage);
        }

        [Fact]
        public void RandomsGenerateTheLengthFromTheCandidates()
        {
            // With 200 draws, the test expects exactly ten distinct characters to appear.
            var code = Randoms.Generate(Core.Extensions.Helpers.RandomCandidates.NUM, 200);
            Assert.Equal(200, code.Length);
            Assert.All(code, c => Assert.Contains(c, Core.Extensions.Helpers.RandomCandidates.NUM));
            Assert.Equal(10, code.Distinct().Count());
            // A one-character candidate set and a zero length both give an empty string.
            Assert.Equal("", Randoms.Generate("a", 5));
            Assert.Equal("", Randoms.Generate(Core.Extensions.Helpers.RandomCandidates.ALPHA, 0));
        }

        [Theory]
        [InlineData(0, "en-US")]
        [InlineData(1, "da-DK")]
        [InlineData(99, "en-US")]
        public void GetCultureMapsTheLanguage(int language, string culture)
        {
            // A value outside the mapped ones, such as 99, falls back to en-US.
            Assert.Equal(culture, language.GetCulture());
            // The returned name must also resolve to a .NET culture.
            Assert.NotNull(CultureInfo.GetCultureInfo(culture));
        }
    }
}

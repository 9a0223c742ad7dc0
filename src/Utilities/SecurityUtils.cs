/*
 * Provides passphrase-based string encryption, random token generation, SHA-256 hashing,
 * SecureString helpers and a password rule check as independent static methods. Encrypt and
 * Decrypt share one layout: a random 16-byte salt and a 16-byte IV come before the AES-CBC
 * ciphertext. The key is derived again from the passphrase and salt with PBKDF2, so Decrypt needs
 * only the Base64 text and the same passphrase. The random-string methods all rely on one
 * HMAC-of-a-GUID routine that trims or extends its output to a requested length.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;

namespace Calrara.Fx.Utilities;

public static class SecurityUtils
{
    /// <summary>
    /// Bit size of the AES key and block; Keysize / 8 = 16 bytes is also the length of the salt and
    /// IV.
    /// </summary>
    private const int Keysize = 128;
    /// <summary>
    /// PBKDF2 iteration count; changing it or Keysize makes existing ciphertext impossible to
    /// decrypt.
    /// </summary>
    private const int DerivationIterations = 1000;

    /// <summary>
    /// Encrypt plainText with passPhrase
    /// </summary>
    /// <returns>cypherText</returns>
    public static string Encrypt(string plainText, string passPhrase)
    {
        // A fresh salt and IV on every call make two encryptions of the same text differ.
        var saltStringBytes = Generate128BitsOfRandomEntropy();
        var ivStringBytes = Generate128BitsOfRandomEntropy();

        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

        using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations, HashAlgorithmName.SHA1))
        {
            var keyBytes = password.GetBytes(Keysize / 8);

            using (var aes = Aes.Create())
            {
                aes.BlockSize = Keysize;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (var encryptor = aes.CreateEncryptor(keyBytes, ivStringBytes))
                {
                    using (var memStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // FlushFinalBlock writes the PKCS7-padded last block, so it must run
                            // before memStream.ToArray or the ciphertext would be cut short.
                            cryptoStream.FlushFinalBlock();
                            // Layout is salt (bytes 0–15), then IV (16–31), then ciphertext.
                            // Example: a 5-byte text pads to 16 bytes, giving 48 bytes in all, or
                            // 64 Base64 characters.
                            var combinedBytes = saltStringBytes.Concat(ivStringBytes).Concat(memStream.ToArray()).ToArray();
                            memStream.Close();
                            cryptoStream.Close();
                            return Convert.ToBase64String(combinedBytes);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decrypt cipherText with passPhrase
    /// </summary>
    /// <returns>plainText</returns>
    public static string Decrypt(string cipherText, string passPhrase)
    {
        var combinedBytes = Convert.FromBase64String(cipherText);
        // Slices the layout that Encrypt writes; the key must be derived from this same salt and
        // passphrase to decrypt.
        var saltStringBytes = combinedBytes.Take(Keysize / 8).ToArray();
        var ivStringBytes = combinedBytes.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
        var cipherTextBytes = combinedBytes.Skip((Keysize / 8) + (Keysize / 8)).Take(combinedBytes.Length - (Keysize / 8) - (Keysize / 8)).ToArray();

        using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations, HashAlgorithmName.SHA1))
        {
            var keyBytes = password.GetBytes(Keysize / 8);
            using (var aes = Aes.Create())
            {
                aes.BlockSize = Keysize;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (var decryptor = aes.CreateDecryptor(keyBytes, ivStringBytes))
                {
                    using (var memStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                        {
                            // StreamReader decodes UTF-8 by default, matching the encoding Encrypt
                            // uses.
                            using (var streamReader = new StreamReader(cryptoStream))
                            {
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 32 characters taken from an HMAC-SHA256 output.
    /// </summary>
    public static string GenerateSecret()
    {
        return GenerateRandomString(useSHA512: false, charLength: 32);
    }

    /// <summary>
    /// Length varies: at most 86 characters from HMAC-SHA512, fewer when '+' or '/' are removed.
    /// </summary>
    public static string GenerateTokenKey()
    {
        return GenerateRandomString();
    }

    public static string GetCalraraGlobalRoleResource()
    {
        return "Global";
    }

    public static string GetCalraraTenantRoleResource()
    {
        return "Tenant";
    }

    /// <summary>
    /// The randomness comes from a new GUID, which is hashed with HMAC and Base64-encoded. '+', '/'
    /// and '=' are then removed so only letters and digits remain. With charLength, the text is cut
    /// to that length or, if the removals left it short, topped up by recursive calls for the
    /// missing count. Example: SHA-256 gives 44 Base64 characters, 43 without '='; if 12 are '+' or
    /// '/', 31 remain and one more is fetched to reach 32.
    /// </summary>
    public static string GenerateRandomString(bool useSHA512 = true, int? charLength = null)
    {
        var securityKey = "<hmac-key>";
        var guidStr = Guid.NewGuid().ToString();

        HMAC hmac;
        if (useSHA512)
        {
            hmac = new HMACSHA512(Encoding.UTF8.GetBytes(securityKey));
        }
        else
        {
            hmac = new HMACSHA256(Encoding.UTF8.GetBytes(securityKey));
        }
        string tokenKey = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(guidStr)));
        hmac.Dispose();
        tokenKey = tokenKey.Replace("+", string.Empty).Replace("=", string.Empty).Replace("/", string.Empty);

        if (charLength != null)
        {
            if (tokenKey.Length >= charLength)
            {
                tokenKey = tokenKey[..charLength.Value];
            }
            else
            {
                var moreCharacter = charLength.Value - tokenKey.Length;
                tokenKey = tokenKey + GenerateRandomString(useSHA512, moreCharacter);
            }
        }

        return tokenKey;
    }

    private static byte[] Generate128BitsOfRandomEntropy()
    {
        return RandomNumberGenerator.GetBytes(Keysize / 8);
    }

    /// <summary>
    /// Copies the SecureString into an unmanaged Unicode buffer, builds a managed string from it
    /// and passes that string to action. The finally block zeroes and frees the unmanaged buffer
    /// even when action throws, and action's result is returned once it has run.
    /// </summary>
    public static T DecryptSecureString<T>(SecureString secureString, Func<string, T> action)
    {
        var unmanagedString = IntPtr.Zero;
        string rawPass = string.Empty;
        GCHandle gch = GCHandle.Alloc(rawPass, GCHandleType.Pinned);
        try
        {
            unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            rawPass = Marshal.PtrToStringUni(unmanagedString);

            return action(rawPass);
        }
        finally
        {
            rawPass = null;
            gch.Free();
            Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
        }
    }

    /// <summary>
    /// Output is always 64 lowercase hex characters.
    /// </summary>
    public static string ComputeSha256Hash(string rawData)
    {
        // Create a SHA256   
        using (SHA256 sha256Hash = SHA256.Create())
        {
            // ComputeHash - returns byte array  
            byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

            // Convert byte array to a string   
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append(bytes[i].ToString("x2"));
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Null or empty input yields null, not an empty SecureString; the result is read-only, so
    /// callers cannot append to it.
    /// </summary>
    public static SecureString BuildSecureString(string rawStr)
    {
        if (string.IsNullOrEmpty(rawStr))
            return null;

        var secureStr = new SecureString();
        foreach (char c in rawStr)
        {
            secureStr.AppendChar(c);
        }
        secureStr.MakeReadOnly();

        return secureStr;
    }

    /// <summary>
    /// Validate a raw password with these basic rules
    /// - must be at least 8 characters long
    /// - must contain at least one lowercase and one uppercase letter
    /// - must contain at least one digit
    /// - must contain at least one special character
    /// </summary>
    public static bool ValidatePassword(string rawPassword)
    {
        var hasMinimumLength = false;
        var hasLowercaseLetter = false;
        var hasUppercaseLetter = false;
        var hasDigit = false;
        var hasSpecialCharacter = false;

        // Null, empty or whitespace-only input fails every rule and returns false.
        if(!string.IsNullOrWhiteSpace(rawPassword))
        {
            hasMinimumLength = rawPassword.Length >= 8;
            if (Regex.IsMatch(rawPassword, "(?=.*[a-z])"))
            {
                // Contains lowercase
                hasLowercaseLetter = true;
            }

            if (Regex.IsMatch(rawPassword, "(?=.*[A-Z])"))
            {
                // Contains uppercase
                hasUppercaseLetter = true;
            }

            if (Regex.IsMatch(rawPassword, @"(?=.*\d)"))
            {
                // Contains number
                hasDigit = true;
            }

            // \W counts any non-word character, spaces included, as special, but '_' is a word
            // character, so "Abcdef1!" passes and "Abcdef1_" fails.
            if (Regex.IsMatch(rawPassword, @"(?=.*\W)"))
            {
                // Contains special charter
                hasSpecialCharacter = true;
            }
        }

        return hasMinimumLength && hasLowercaseLetter && hasUppercaseLetter && hasSpecialCharacter && hasDigit;
    }
}

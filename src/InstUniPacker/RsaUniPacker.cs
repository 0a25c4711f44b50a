/*
 * Packs a string or byte array into a hybrid envelope and unpacks such envelopes. The payload is
 * encrypted with a fresh Rijndael key and IV, and that IV and key are RSA-OAEP encrypted once for
 * the master key and once for each extra key pair, next to a 200-byte marker that lets a reader
 * find the block its key can open. For 2048-bit keys the layout is: the master public key XML
 * padded to 512 bytes, then three 256-byte master blocks (marker, IV, key), then a 4-byte
 * recipient count, then three 256-byte blocks per recipient, then a 256-byte SHA1 signature by the
 * master key, then the ciphertext. DecryptData stores the sender's public key from the header in
 * CipherProvider, and a later EncryptData adds that key as the first recipient.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DotNet4Replacement;

namespace InstUniPacker
{
    /// <summary>
    /// Calls on one instance share mutable state: DecryptData rewrites m_RSACipherProvider, and
    /// EncryptSource inserts into and removes from m_RSADecipherProviders.
    /// </summary>
    public class RsaUniPacker
    {
        #region Definitions

        /// <summary>
        /// Определяет размер RSA ключа
        /// </summary>
        public const int KEY_SIZE_INT = 2048;
        /// <summary>
        /// Если в распакованных данных найдена пометка "NO_VALID_KEY", значит такого ключа у неё нет
        /// </summary>
        public const string ERR_NO_VALID_KEY = "NO_VALID_KEY";

        /// <summary>
        /// Signs every package and opens the master blocks on decrypt. It holds a random key unless
        /// the constructor receives an XML key string.
        /// </summary>
        private readonly RSACryptoServiceProvider m_RSAProviderMaster;
        /// <summary>
        /// Null until the first DecryptData, then holds the public key read from the last package
        /// header.
        /// </summary>
        private RSACryptoServiceProvider m_RSACipherProvider;
        /// <summary>
        /// Each extra key receives its own copy of the marker, IV and key on encrypt. Only these
        /// keys are used to check signatures on decrypt.
        /// </summary>
        private readonly List<RSACryptoServiceProvider> m_RSADecipherProviders;
        /// <summary>
        /// Holds 200 bytes, each set to 1. A recipient block that decrypts to exactly these bytes
        /// shows that the reader's private key matches that block. 200 bytes fits under the
        /// OAEP-SHA1 limit of 214 bytes for a 2048-bit key.
        /// </summary>
        private readonly byte[] m_ASCIIHackenheit;

        public static int PackerState = Int32.MaxValue;
        public static int SequentalErrors = 0;

        #endregion

        /// <summary>
        /// Specialized generation of RSA Key Pair
        /// </summary>
        /// <param name="keysize"> KeySize for new RSA-key </param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RSACryptoServiceProvider GenRSAProvider(int keysize)
        {
            // Creates a provider with a random key pair of the given bit size; the callers in this
            // class then replace it through FromXmlString when XML is given.
            return new RSACryptoServiceProvider(keysize);
        }

        #region CTORS

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RsaUniPacker(string masterRSAKeys)
        {
            m_ASCIIHackenheit = new byte[200];
            for (int i = 0; i < 200; i++)
            {
                m_ASCIIHackenheit[i] = 1;
            }

            // A null or empty string keeps the random key, and no member of this class exports its
            // private part.
            m_RSAProviderMaster = GenRSAProvider(KEY_SIZE_INT);
            if (!string.IsNullOrEmpty(masterRSAKeys))
            {
                m_RSAProviderMaster.FromXmlString(masterRSAKeys);
            }
            // With this constructor the list stays empty, so packages carry a recipient count of 0
            // unless CipherProvider is set, and IsSigned is always false.
            m_RSADecipherProviders = new List<RSACryptoServiceProvider>();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RsaUniPacker(string masterRSAKeys, IEnumerable<string> otherKeyPairs)
        {
            m_ASCIIHackenheit = new byte[200];
            for (int i = 0; i < m_ASCIIHackenheit.Length; i++)
            {
                m_ASCIIHackenheit[i] = 1;
            }

            m_RSAProviderMaster = GenRSAProvider(KEY_SIZE_INT);
            if (!string.IsNullOrEmpty(masterRSAKeys))
            {
                m_RSAProviderMaster.FromXmlString(masterRSAKeys);
            }
            m_RSADecipherProviders = new List<RSACryptoServiceProvider>();
            // A null sequence adds no keys. Each XML string is imported into its own provider, and
            // a malformed entry makes FromXmlString throw out of the constructor.
            if (otherKeyPairs != null)
            {
                foreach (var otherKeysPair in otherKeyPairs)
                {
                    RSACryptoServiceProvider currProv = GenRSAProvider(KEY_SIZE_INT);
                    currProv.FromXmlString(otherKeysPair);
                    m_RSADecipherProviders.Add(currProv);
                }
            }
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GenKeysPair()
        {
            RSACryptoServiceProvider newPair = GenRSAProvider(KEY_SIZE_INT);
            StringBuilder sb = new StringBuilder();
            // The XML with private parameters comes first, then the public-only XML, separated by
            // the literal "<->".
            sb.Append(newPair.ToXmlString(true));
            sb.Append("<->");
            sb.Append(newPair.ToXmlString(false));

            // Releases the provider, so the new key exists only in the returned string.
            newPair.Clear();

            return sb.ToString();
        }

        /// <summary>
        /// RSA-cipher provider, subscribed to current sign. Decipher provider used for DecryptData procedures
        /// </summary>
        public RSACryptoServiceProvider CipherProvider
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_RSACipherProvider;
            }
        }
        /// <summary>
        /// Encrypt string using RSA-provider with a masterRSAKeys
        /// </summary>
        /// <param name="source">string to encrypt, never null or empty</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] EncryptData(string source)
        {
            return EncryptSource(source);
        }
        /// <summary>
        /// Encrypt raw bytes using RSA-provider with a masterRSAKeys
        /// </summary>
        /// <param name="source">bytes to encrypt, never null or empty</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] EncryptData(byte[] source)
        {
            return EncryptSource(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte[] EncryptSource(object source)
        {
            List<byte> data = new List<byte>();

            //Begin bytes are our encryption RSAKeys
            List<byte> masterXmlPrivateKeysAsBytes =
                new List<byte>(Encoding.ASCII.GetBytes(m_RSAProviderMaster.ToXmlString(false)));
            // Pads the public key XML with zero bytes up to the fixed 512-byte header; DecryptData
            // strips trailing zeros before importing it.
            while (masterXmlPrivateKeysAsBytes.Count < 512)
            {
                masterXmlPrivateKeysAsBytes.Add(0x0);
            }

            data.AddRange(masterXmlPrivateKeysAsBytes.ToArray());
            // With OAEP and a 2048-bit key, each encrypted block is 256 bytes, which is the block
            // size DecryptData reads.
            data.AddRange(m_RSAProviderMaster.Encrypt(m_ASCIIHackenheit, true));

            RijndaelManaged rijndael = new RijndaelManaged();
            // A new IV and key are made for each call. The RijndaelManaged defaults (128-bit
            // block, 256-bit key) give 16 and 32 bytes, matching DecryptData's Take(16) and
            // Take(32).
            rijndael.GenerateIV();
            rijndael.GenerateKey();
            data.AddRange(m_RSAProviderMaster.Encrypt(rijndael.IV, true));
            data.AddRange(m_RSAProviderMaster.Encrypt(rijndael.Key, true));

            // Makes the last sender's key the first recipient for this package only; the Remove
            // below restores the list, so signature checks keep using the constructor keys alone.
            if (m_RSACipherProvider != null) m_RSADecipherProviders.Insert(0, m_RSACipherProvider);
            // The count is written in machine byte order by BitConverter and read back the same
            // way.
            data.AddRange(BitConverter.GetBytes(m_RSADecipherProviders.Count));

            // Writes each recipient's blocks in the order marker, IV, key, which is the order
            // DecryptData expects when it skips 768 bytes per entry.
            foreach (var additionialPair in m_RSADecipherProviders)
            {
                data.AddRange(additionialPair.Encrypt(m_ASCIIHackenheit, true));
                data.AddRange(additionialPair.Encrypt(rijndael.IV, true));
                data.AddRange(additionialPair.Encrypt(rijndael.Key, true));
            }

            if (m_RSACipherProvider != null) m_RSADecipherProviders.Remove(m_RSACipherProvider);

            ICryptoTransform encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
            MemoryStream packedDataStream = new MemoryStream();
            CryptoStream processStream = new CryptoStream(packedDataStream, encryptor, CryptoStreamMode.Write);
            if (source is string)
            {
                // StreamWriter writes UTF-8 without a BOM. Closing it also closes the
                // CryptoStream, which flushes the final padded block.
                StreamWriter streamWriter = new StreamWriter(processStream);
                streamWriter.Write(source);
                streamWriter.Close();
            }
            else
            {
                // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so
                // decryption yields exactly the source bytes. A null source reaches this branch
                // and throws.
                BinaryWriter sw = new BinaryWriter(processStream);
                sw.Write((byte[]) source);
                sw.Close();
            }
            processStream.Close();
            packedDataStream.Close();
            rijndael.Clear();
            // MemoryStream.ToArray still returns the buffer after the stream is closed.
            byte[] packedData = packedDataStream.ToArray();

            // The signature covers only the ciphertext, not the header or key blocks. It is placed
            // in a fixed 256-byte slot before the ciphertext.
            data.AddRange(SignData(packedData));
            data.AddRange(packedData);

            return data.ToArray();
        }

        /// <summary>
        /// Decrypt bytes to string
        /// </summary>
        /// <param name="sourceBytes">encryped bytes</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RsaUniPackerResult DecryptData(byte[] sourceBytes)
        {
            // Returns the payload decoded as UTF-8 text, matching the string overload of
            // EncryptData.
            return DecryptData(sourceBytes, false);
        }
        /// <summary>
        /// Decrypt bytes to some form
        /// </summary>
        /// <param name="sourceBytes">encryped bytes</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RsaUniPackerResult DecryptData2(byte[] sourceBytes)
        {
            // Returns the payload bytes reinterpreted two per char by CharFromBytes, for packages
            // made from byte arrays.
            return DecryptData(sourceBytes, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private RsaUniPackerResult DecryptData(byte[] b, bool e = false)
        {
            // Failures are reported through IsErrorDecryption and DecytionException rather than
            // thrown.
            RsaUniPackerResult ruResult = new RsaUniPackerResult()
            {
                IsSigned = false,
                DecriptionResult = string.Empty,
                IsErrorDecryption = false
            };

            RijndaelManaged rijndael = new RijndaelManaged();

            // A working copy consumed from the front; each RemoveRange below moves to the next
            // field of the layout.
            List<byte> DecodedBytes = new List<byte>(b);

            if (m_RSACipherProvider == null)
            {
                m_RSACipherProvider = GenRSAProvider(KEY_SIZE_INT);
            }
            
            try
            {
                // A package shorter than 512 bytes makes RemoveRange throw. An all-zero header
                // empties the list and Last() throws. Both go to the outer catch.
                List<byte> CurrentBytes = new List<byte>(b.Take(512));
                DecodedBytes.RemoveRange(0, 512);
                while (CurrentBytes.Last() == 0x0) CurrentBytes.RemoveAt(CurrentBytes.Count - 1);
                // The sender's key replaces CipherProvider even when a later step fails.
                m_RSACipherProvider.FromXmlString(Encoding.ASCII.GetString(CurrentBytes.ToArray()));
                CurrentBytes.Clear();

                bool readStateUpdated = false;
                var AESRSAEncryptedKey_iv = new List<byte>(DecodedBytes.Take(256));
                DecodedBytes.RemoveRange(0, 256);


                // If the master decrypt below throws, bbArray stays as 200 zero bytes, which never
                // match the marker of ones.
                var bbArray = new byte[m_ASCIIHackenheit.Length];
                try
                {
                    //if we haven't such decipher key, it will launch an Exception
                    //for abnormal actions, also protection against randoms
                    bbArray = m_RSAProviderMaster.Decrypt(AESRSAEncryptedKey_iv.ToArray(), true);
                }
                catch (Exception)
                {
                }
                AESRSAEncryptedKey_iv.Clear();
                //Check a decipher key
                if (IsEncryptedDataOkay(bbArray))
                {
                    //continuous type
                    var RijndaelRSAEncryptedKey_IV = new List<byte>(DecodedBytes.Take(256));
                    DecodedBytes.RemoveRange(0, 256);
                    // Take(16) and Take(32) trim the decrypted values to the Rijndael IV and key
                    // lengths.
                    rijndael.IV =
                        m_RSAProviderMaster.Decrypt(RijndaelRSAEncryptedKey_IV.ToArray(), true).Take(16).ToArray();
                    RijndaelRSAEncryptedKey_IV.Clear();

                    var RijndaelRSAEncryptedKey_Key = new List<byte>(DecodedBytes.Take(256));
                    DecodedBytes.RemoveRange(0, 256);
                    rijndael.Key = m_RSAProviderMaster.Decrypt(RijndaelRSAEncryptedKey_Key.ToArray(), true).Take(32).ToArray();
                    RijndaelRSAEncryptedKey_Key.Clear();

                    // Skips every recipient entry to reach the signature; for example, a count of
                    // 2 skips 4 bytes and then 1536 bytes.
                    int pkgCount = BitConverter.ToInt32(DecodedBytes.Take(4).ToArray(), 0);
                    DecodedBytes.RemoveRange(0, 4); //remove package count
                    DecodedBytes.RemoveRange(0, pkgCount * 3 * 256); // remove trash package

                    readStateUpdated = true;
                }
                else
                {
                    // packed type
                    DecodedBytes.RemoveRange(0, 512); //trash, constant size

                    var packCount = BitConverter.ToInt32(DecodedBytes.Take(4).ToArray(), 0); // MULTI! PATCHES IN ONE PACK
                    DecodedBytes.RemoveRange(0, 4);
                    for (var j = 0; j < packCount; j++)
                    {
                        // Once an entry has matched, the remaining entries are skipped at 768
                        // bytes each.
                        if (readStateUpdated)
                        {
                            DecodedBytes.RemoveRange(0, 256*3); // remove trash package
                        }
                        else
                        {
                            // If this decrypt throws, bbArray keeps the earlier value that already
                            // failed the check, so the entry is rejected.
                            AESRSAEncryptedKey_iv = new List<byte>(DecodedBytes.Take(256));
                            DecodedBytes.RemoveRange(0, 256);
                            try
                            {
                                //again. try to decipher or not
                                bbArray = m_RSAProviderMaster.Decrypt(AESRSAEncryptedKey_iv.ToArray(), true);
                            }
                            catch
                            {
                            }

                            AESRSAEncryptedKey_iv.Clear();
                            if (!IsEncryptedDataOkay(bbArray))
                            {
                                //Remove reject pack
                                DecodedBytes.RemoveRange(0, 256 * 2);
                                continue;
                            }
                            //Success and initialization
                            var RijndaelRSAEncryptedKey_IV = new List<byte>(DecodedBytes.Take(256));
                            DecodedBytes.RemoveRange(0, 256);
                            rijndael.IV =
                                m_RSAProviderMaster.Decrypt(RijndaelRSAEncryptedKey_IV.ToArray(), true).Take(16)
                                    .ToArray();
                            RijndaelRSAEncryptedKey_IV.Clear();

                            var RijndaelRSAEncryptedKey_Key = new List<byte>(DecodedBytes.Take(256));
                            DecodedBytes.RemoveRange(0, 256);
                            rijndael.Key =
                                m_RSAProviderMaster.Decrypt(RijndaelRSAEncryptedKey_Key.ToArray(), true)
                                    .Take(32)
                                    .ToArray();
                            RijndaelRSAEncryptedKey_Key.Clear();

                            readStateUpdated = true;
                        }
                    }
                }
                // Thrown when neither the master block nor any recipient entry matched; the outer
                // catch turns it into an error result.
                if (!readStateUpdated) throw new Exception("Decryption key not found");

                //Take first RSA encrypted, and we have a Data Package

                var rsaSign = new List<byte>(DecodedBytes.Take(256));
                DecodedBytes.RemoveRange(0, 256);
                //The signature counts only for a key given to this packer, not for the key sent with the data
                ruResult.IsSigned = m_RSADecipherProviders.Exists(p => VerifyData(p, DecodedBytes.ToArray(), rsaSign.ToArray()));
                // A wrong key or damaged ciphertext can show up as a CryptographicException while
                // reading, which the outer catch records.
                var csDecryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);

                var cryptedStream = new CryptoStream(new MemoryStream(DecodedBytes.ToArray()), csDecryptor, CryptoStreamMode.Read);

                if (e)
                {
                    var br = new BinaryReader(cryptedStream);
                    List<byte> list = new List<byte>();
                    // Starts at 32768 so the loop runs once, and stops at the first read that
                    // returns fewer bytes. For example, 70000 bytes are read as 32768, 32768 and
                    // 4464.
                    var i = 32768;
                    while (i == 32768)
                    {
                        var br_s = new byte[32768];
                        i = br.Read(br_s, 0, 32768);
                        list.AddRange(br_s.Take(i));
                    }
                    ruResult.DecriptionResult = CharFromBytes(list.ToArray());
                    
                }
                else
                {
                    // StreamReader defaults to UTF-8, matching the StreamWriter in EncryptSource.
                    var sr = new StreamReader(cryptedStream);
                    ruResult.DecriptionResult = sr.ReadToEnd();
                }

            }
            catch (Exception e2)
            {
                // Catches any exception, including truncated input, an unknown key and bad
                // padding.
                ruResult.IsErrorDecryption = true;
                ruResult.DecytionException = e2;
            }
            finally
            {
                // Clears the Rijndael key material and the working buffer on success and on
                // failure.
                rijndael.Clear();
                DecodedBytes.Clear();
            }

            return ruResult;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string CharFromBytes(byte[] bytes)
        {
            // Makes (n+1)/2 chars. BlockCopy copies the bytes in memory order, two per char. With
            // an odd count, the other half of the last char stays zero; for example, 5 bytes give
            // 3 chars.
            char[] array = new char[(bytes.Length + 1)/2];
            Buffer.BlockCopy(bytes, 0, array, 0, bytes.Length);
            return new string(array);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsEncryptedDataOkay(IEnumerable<byte> bytes)
        {

            try
            {
                // Returns true when no byte differs from the marker at the same index. A sequence
                // longer than the marker throws IndexOutOfRangeException and returns false.
                return !bytes.Where((b, i) => m_ASCIIHackenheit[i] != b).Any();
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Create a signature for a dataToSign
        /// </summary>
        /// <param name="dataToSign"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] dataToSign)
        {
            try
            {
                // Produces a SHA1 signature the size of the master modulus. On any failure, such
                // as a master key without private parameters, it returns 256 zero bytes so the
                // slot keeps its size.
                return m_RSAProviderMaster.SignData(dataToSign, new SHA1CryptoServiceProvider());
            }
            catch
            {
                return new byte[256];
            }
        }
        /// <summary>
        /// Verify a dataToVerify with a signature
        /// </summary>
        /// <param name="dataToVerify"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool VerifyData(RSACryptoServiceProvider provider, byte[] dataToVerify, byte[] signature)
        {
            try
            {
                // Any exception, such as a signature of the wrong length, counts as not verified.
                return provider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signature);
            }
            catch
            {
                return false;
            }
        }

    }
}

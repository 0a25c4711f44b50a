/*
 * Computes a 32-bit FNV-1a hash of a string, XORing each whole UTF-16 char into the hash before
 * multiplying by the prime.
 */
namespace InstGlobal
{
    static class StringInternalHash
    {
        const uint offsetBasis = 2166136261;
        const uint prime = 16777619;

        public static uint ComputeStringHash(string s)
        {
            uint hash;

            // Null hashes to 0, while an empty string returns the offset basis.
            if (s == null)
            {
                hash = 0;
            }
            else
            {
                hash = offsetBasis;
                for (int i = 0; i != s.Length; ++i)
                {
                    hash = (s[i] ^ hash) * prime;
                }
            }

            return hash;
        }
    }
}

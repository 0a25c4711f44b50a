using System.Collections.Generic;

namespace InstInterface
{
    public static class Utils
    {
        /// <summary>
        /// Списки содержат одни и те же инструкции в том же порядке.
        /// </summary>
        public static bool Compare(List<IProductInstallInstruction> a, List<IProductInstallInstruction> b)
        {
            if (a.Count != b.Count)
                return false;

            for (int i = 0; i < a.Count; i++)
                if (!ReferenceEquals(a[i], b[i]))
                    return false;

            return true;
        }
    }
}

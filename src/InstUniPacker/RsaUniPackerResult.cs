using System;

namespace InstUniPacker
{
    /// <summary>
    /// Результат распаковки RsaUniPacker.DecryptData.
    /// </summary>
    public class RsaUniPackerResult
    {
        /// <summary>Подпись данных проверена.</summary>
        public bool IsSigned { get; set; }

        public string DecriptionResult { get; set; }

        public bool IsErrorDecryption { get; set; }

        public Exception DecytionException { get; set; }
    }
}

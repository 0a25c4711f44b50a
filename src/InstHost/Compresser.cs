using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace InstHost
{
    /// <summary>
    /// Распаковка LZMA: 5 байт свойств кодера, 8 байт размера распакованных данных, затем сжатый поток.
    /// </summary>
    public static class Compresser
    {
        public static byte[] Decompress(byte[] data)
        {
            if (data == null || data.Length < 13)
                return new byte[0];

            byte[] properties = new byte[5];
            Array.Copy(data, properties, 5);
            long size = BitConverter.ToInt64(data, 5);

            using (var input = new MemoryStream(data, 13, data.Length - 13))
            using (var lzma = new LzmaStream(properties, input, data.Length - 13, size))
            using (var output = new MemoryStream())
            {
                lzma.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}

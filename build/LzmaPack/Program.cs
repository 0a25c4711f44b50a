// Build tool: LzmaPack <input> <output> writes 5 bytes of LZMA coder properties, the 8-byte input size and the LZMA stream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

byte[] data = File.ReadAllBytes(args[0]);
var packed = new MemoryStream();
byte[] properties;
using (var lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed))
{
    lzma.Write(data, 0, data.Length);
    properties = lzma.Properties;
}
using var output = File.Create(args[1]);
output.Write(properties, 0, 5);
output.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
byte[] stream = packed.ToArray();
output.Write(stream, 0, stream.Length);

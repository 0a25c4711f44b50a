/*
 * Writes a coder's properties onto a caller-supplied output stream.
 */
using System.IO;
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(Stream outStream);
	}
}

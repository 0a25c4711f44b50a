/*
 * Transforms one stream into another in one call, given sizes and a progress sink.
 */
using System.IO;
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public interface ICoder
	{
		void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress);
	}
}

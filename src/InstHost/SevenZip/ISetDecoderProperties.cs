/*
 * Configures a decoder from a raw byte array of properties.
 */
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}
}

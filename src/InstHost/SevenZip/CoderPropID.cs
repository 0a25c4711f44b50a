/*
 * Coder property identifiers, numbered from zero, which pair by index with values in
 * ISetCoderProperties.SetCoderProperties.
 */
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public enum CoderPropID
	{
		DefaultProp,
		DictionarySize,
		UsedMemorySize,
		Order,
		BlockSize,
		PosStateBits,
		LitContextBits,
		LitPosBits,
		NumFastBytes,
		MatchFinder,
		MatchFinderCycles,
		NumPasses,
		Algorithm,
		NumThreads,
		EndMarker
	}
}

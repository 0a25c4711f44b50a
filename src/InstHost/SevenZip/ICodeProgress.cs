/*
 * Progress sink handed to ICoder.Code, which receives input and output sizes as longs.
 */
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}
}

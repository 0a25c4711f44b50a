/*
 * Sets coder options from parallel arrays, where each CoderPropID matches the object at the same
 * index.
 */
using System.Runtime.CompilerServices;
namespace InstHost.SevenZip
{
	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}
}

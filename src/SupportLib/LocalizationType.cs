/*
 * Language selector; None is zero, so it is the default value, followed by Ru, En and Cn.
 */
using System.Runtime.CompilerServices;
namespace SupportLib
{
	public enum LocalizationType
	{
		None,
		Ru,
		En,
		Cn
	}
}

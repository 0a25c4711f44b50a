/*
 * Operation over a User and a SaleDescription, run by Do, exposing Cost and an ErrCode.
 */
using System.Runtime.CompilerServices;
using InstGlobal.UserAuth;

namespace SupportLib.SaleOperations
{
	public interface ISaleOperation
	{
		User User { get; set; }

		SaleDescription Sale { get; set; }

		int Cost { get; }

		ErrCode ErrorCode { get; }

		bool Do();
	}
}

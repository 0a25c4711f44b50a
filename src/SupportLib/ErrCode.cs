/*
 * Result codes for server, account, sale and hardware-activation operations, each with a
 * user-facing Description text. Success has three names, None, OK and SUCCESS, all equal to zero.
 * Failures are spaced by tens from 10 to 160.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace SupportLib
{
	public enum ErrCode
	{
		[Description("Success")]
		None,
		/// <summary>
		/// OK and SUCCESS alias None, so a switch cannot list them as separate cases, and ToString
		/// on zero may return any of the three names.
		/// </summary>
		[Description("Success")]
		OK = None,
		[Description("Success")]
		SUCCESS = None,
		/// <summary>
		/// Values between the tens have no name, so casting such an int yields an unnamed ErrCode
		/// with no Description.
		/// </summary>
		[Description("Unknown error")]
		UnknownError = 10,
		[Description("Internal Server Error")]
		InternalServiceError = 20,
		[Description("Failed Server Request")]
		ErrorRequest = 30,
		[Description("Invalid response format")]
		ErrorResponseFormat = 40,
		[Description("No email address listed")]
		NoSuchEmail = 50,
		[Description("Wrong username or password")]
		NoSuchUser = 60,
		[Description("Installed product is not purchased")]
		NoSuchProduct = 70,
		[Description("Installation on a virtual machine is prohibited")]
		ThisHardwareIsVirtualPc = 80,
		[Description("Unable to remove hardware")]
		CanNotDeleteHardware = 90,
		[Description("Unable to get information about hardware")]
		GetHardwareError = 100,
		[Description("There is no way to activate the current hardware")]
		CannotActivateThisHardware = 110,
		[Description("Demo expired")]
		DemoExpired = 120,
		[Description("This user already exists")]
		UserAlreadyExists = 130,
		[Description("NoSuchHardwareForThisSale (no equipment for this sale, reinstall the program)")]
		NoSuchHardwareForThisSale = 140,
		[Description("Could not get correct info about hardware")]
		InvalidHardwareFile = 150,
		[Description("To add new hardware, you should add current IP to trusted list")]
		UntrustedIp = 160
	}
}

using System.Runtime.CompilerServices;
namespace SupportLib.Services
{
	public enum InstallerServiceCommand
	{
		Next,
		ChooseAllProducts,
		InsertPath,
		InsertEmail,
		InsertPassword,
		Authorize,
		WriteLicence,
		SelectLicenceAutomaticaly,
		SelectLicenceComplete,
		NotAllowToRun,
		SkipTest,
		Finish,
		None
	}
}

/*
 * Installer service commands; None comes last at 17, so a default or zero value means Next, not
 * None.
 */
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
		Step,
		ProcessDb,
		ProcessSite,
		ProcessMSSQL,
		ProcessDryRun,
		None
	}
}

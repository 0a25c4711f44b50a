/*
 * Finds the product install instruction in an assembly, decides how it relates to what is already
 * registered, and sets up the wizard page captions for the current platform. ProcessAssembly
 * creates an instance of every type that implements the instruction interface outside the
 * interface's own namespace. Only the first one becomes __activeInstruction; later calls and later
 * types leave it unchanged. The chosen instruction gets a status by comparing its description with
 * the registration data. Compare orders version strings that may carry a "-suffix", and SelectCase
 * renames the pages and returns the wizard to the welcome page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using System.Reflection;

using DevExpress.XtraEditors;
using DevExpress.XtraWizard;

using InstInterface;
using SupportLib;
using Utils = SupportLib.Utils;

namespace InstHost
{
	public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
	{
		private void ProcessAssembly(Assembly assembly, string interfaceNamespace, string interfaceName)
		{
			IProductInstallInstruction processor = null;
			ProductDescription availableVersion = null;
			List<ProductDescription> registeredVersions = null;
			bool bInstallerAlreadyRegistered = false;
			Type[] types = assembly.GetTypes();
			foreach (Type type in types)
			{
				// instantiate the class if it implements our iface outside of the iface namespace
				if (type.GetInterface(interfaceNamespace + "." + interfaceName) == null ||
					type.Namespace == interfaceNamespace)
				{
					continue;
				}

				// Every matching type is instantiated, including ones that follow an already
				// chosen instruction, because the active-instruction check comes after creation.
				processor = (IProductInstallInstruction)Activator.CreateInstance(type);

				// only the first instruction is processed
				if (__activeInstruction != null)
				{
					continue;
				}

				// Only the first instruction processed sets the shared checksum, since later calls
				// find it non-empty, including calls for other assemblies.
				if (String.IsNullOrEmpty(Utils.ActiveChecksum))
				{
					Utils.ActiveChecksum = processor.ProductDescription.Checksum;
				}

				processor.Processor = this;

				Logger.Write(string.Format("Checking if {0}({1}/{2}) already installed...", processor.ProductDescription.Name, processor.ProductDescription.Version, processor.ProductDescription.BuildDate.ToShortDateString()));
				// Returns whether this exact product is registered, and passes back the registered
				// description and all other registered versions through the out parameters.
				bInstallerAlreadyRegistered = Utils.CheckProductRegistration(processor.ProductDescription.ShortName, processor.ProductDescription.Checksum, processor.ProductDescription.Name, processor.ProductDescription.Version, out availableVersion, out registeredVersions);

				// On Unix, an installer that is already registered with exactly the same version
				// and build date is linked to rather than installed. Any other case counts as up
				// to date.
				if (Utils.IsUnixPlatform(Utils.CurrentPlatform()))
				{
					if (bInstallerAlreadyRegistered)
					{
						Logger.Write(string.Format("Checked {0} (installer version {1}/{2})...", availableVersion.Name, availableVersion.Version, availableVersion.BuildDate.ToShortDateString()));

						if (Compare(processor.ProductDescription.Version, availableVersion.Version) == 0 &&
							processor.ProductDescription.BuildDate == availableVersion.BuildDate)
						{
							// Removes every "|"+checksum separator and keeps the first non-empty
							// piece. For example, Format "p1|C" with Checksum "C" splits into
							// ["p1"].
							string[] formats = availableVersion.Format.Split(new string[] { "|" + availableVersion.Checksum }, StringSplitOptions.RemoveEmptyEntries);

							processor.Installation.Link(formats[0]);
							processor.Status = ProductInstructionStatusEnum.Linked;
							Logger.Write(string.Format("[LINKED] - Product {0} installer linked...", processor.ProductDescription.Name));
						}
						else
						{
							processor.Status = ProductInstructionStatusEnum.Success;
							Logger.Write(string.Format("[OK]     - Product {0} installer is up to date...", processor.ProductDescription.Name));
						}
					}
					else
					{
						processor.Status = ProductInstructionStatusEnum.Success;
						Logger.Write(string.Format("[OK]     - Product {0} installer is up to date...", processor.ProductDescription.Name));
					}
				}
				else
				{
					// On other platforms there are three outcomes. A registered installer is
					// Success. An unregistered one with other versions present is Failure, meaning
					// outdated. Nothing registered at all is Processing, meaning a new install.
					if (bInstallerAlreadyRegistered)
					{
						Logger.Write(string.Format("Checked {0} (installer version {1}/{2})...", availableVersion.Name, availableVersion.Version, availableVersion.BuildDate.ToShortDateString()));
						processor.Status = ProductInstructionStatusEnum.Success;
						Logger.Write(string.Format("[OK]     - Product {0} installer is up to date...", processor.ProductDescription.Name));
					}
					else if (registeredVersions.Count > 0)
					{
						processor.Status = ProductInstructionStatusEnum.Failure;
						Logger.Write(string.Format("[FAIL]   - Product {0} installer is outdated...", processor.ProductDescription.Name));
					}
					else
					{
						processor.Status = ProductInstructionStatusEnum.Processing;
						Logger.Write(string.Format("[NEW]    - Product {0} installer will be installed...", processor.ProductDescription.Name));
					}
				}

				// add to the list of registeredProducts
				__otherProducts.AddRange(registeredVersions);

				// set the check as the current
				__activeInstruction = processor;
			}
		}

		/// <summary>
		/// Returns a negative, zero or positive result. Each string is split at its first "-" into
		/// a numeric part and a suffix, and the suffix keeps its dash.
		/// </summary>
		private static int Compare(string a, string b)
		{
			string tempAVersion, tempASuffix, tempBVersion, tempBSuffix;

			// Identical strings return early, so they are never parsed.
			if (a == b)
			{
				return 0;
			}

			if (a.Contains("-"))
			{
				tempAVersion = a.Substring(0, a.IndexOf("-"));
				tempASuffix = a.Substring(a.IndexOf("-"), a.Length - a.IndexOf("-"));
			}
			else
			{
				tempAVersion = a;
				tempASuffix = "";
			}

			if (b.Contains("-"))
			{
				tempBVersion = b.Substring(0, b.IndexOf("-"));
				tempBSuffix = b.Substring(b.IndexOf("-"), b.Length - b.IndexOf("-"));
			}
			else
			{
				tempBVersion = b;
				tempBSuffix = "";
			}

			Version versionA = new Version(tempAVersion);
			Version versionB = new Version(tempBVersion);

			if (!versionA.Equals(versionB))
			{
				return versionA.CompareTo(versionB);
			}

			// With equal numbers, a version without a suffix ranks higher: "1.2" vs "1.2-beta"
			// gives 1. If both have suffixes, a culture-sensitive string comparison decides, so
			// "1.2-a" vs "1.2-b" is negative.
			if (tempASuffix == "" && tempBSuffix != "")
			{
				return 1;
			}
			else if (tempASuffix != "" && tempBSuffix == "")
			{
				return -1;
			}
			else
			{
				return string.Compare(tempASuffix, tempBSuffix);
			}
		}

		public void SelectCase()
		{
			// Unix builds use "Installation" captions and "Install!" on the final page; other
			// platforms use "Setup" captions and "Finish".
			if (Utils.IsUnixPlatform(Utils.CurrentPlatform()))
			{
				productsWizardPage.Text = "Installation Settings";
				installWizardPage.Text = "Installation Progress";

				// change button text
				doneWizardPage.Text = "Install!";
			}
			else
			{
				productsWizardPage.Text = "Setup Settings";
				installWizardPage.Text = "Setup Progress";
				doneWizardPage.Text = "Finish";
			}

			wizardControl1.SelectedPage = welcomeWizardPage1;
		}
	}
}

/*
 * Runs the wizard's uninstall and install flows. Each initializer fills the shared
 * _productInstallInstructions list, reports progress, runs the caller's initFunction and then
 * hands the instructions to testInstalledSoftwareControl.Initialize with a callback that acts on
 * the final installer state. OnInstallerStateChanged moves a successful install from command None
 * to ProcessDb to ProcessSite, and otherwise picks the next wizard page.
 * testInstalledSoftwareControl_InstructionStateChanged shows per-command text and ends on the
 * final or done page. UI work from these callbacks goes through Invoke or BeginInvoke so it runs
 * on the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using InstInterface;
using SupportLib;
using SupportLib.Services;
using InstGlobal;
namespace InstHost
{
	public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
	{
		/// <summary>
		/// Joins the real and image instructions into one list and resets the uninstall details
		/// control. It stops after the first progress step if initFunction returns false, and
		/// otherwise starts the uninstall check with a completion callback.
		/// </summary>
		private void InitializeUninstallInstructions(IEnumerable<IProductInstallInstruction> realInstructions, IEnumerable<IProductInstallInstruction> imageInstructions,
			Func<bool> initFunction)
		{
			_productInstallInstructions = new List<IProductInstallInstruction>(realInstructions);
			_productInstallInstructions.AddRange(imageInstructions);
			int index = 0;
			// dataAgreed is captured by both lambdas below. It keeps the value read here, before
			// AppData is cleared, until the user toggles the option, so the completion callback
			// uses the latest choice.
			bool dataAgreed = uninstalDetailsControl.AppData;
			uninstalDetailsControl.IsWarning = false;
			// The warning text is only set on cloud machines and is empty otherwise.
			uninstalDetailsControl.WarningMessage = this.isCloudWin ? InstallerService.Instance.UninstallWarningForCloud() : string.Empty;
			uninstalDetailsControl.AppData = false;
			// Each toggle refreshes dataAgreed and rebuilds the uninstall instructions through
			// SetUninstallInstructions.
			uninstalDetailsControl.AppDataChanged += (sender, e) => 
			{ 
				dataAgreed = uninstalDetailsControl.AppData;
				SetUninstallInstructions();
			};

			SetProgress(1, "Prepare For Instalation Process");
			if (!initFunction())
				return;

			SetProgress(25, "Checking System");
			bool initRes = false;
			// The second argument is a one-element array holding the first Data-type instruction.
			// List.Find yields null when there is none, so the array then holds null.
			initRes = testInstalledSoftwareControl.Initialize(_productInstallInstructions,
				new IProductInstallInstruction[] 
				{ _productInstallInstructions.Find(s => s.ProductDescription.ProductType == ProductTypeEnum.Data), },
                InstType.Uninstall, delegate(SupportLib.Services.InstallerStateEnum state)
				{
                    if (state == SupportLib.Services.InstallerStateEnum.InstallationFinishedSuccesfully)
					{
                        // With the data option chosen, all data is deleted; otherwise the
                        // installation is only marked as uninstalled. A non-empty result is an
                        // error message, and that path returns without setting Initialized or
                        // changing the page.
                        string deleteResultText = dataAgreed ? DataManager.FullDataDelete(filesOperationsControl1) : DataManager.SetAsUninstalled();
						if (String.IsNullOrEmpty(deleteResultText))
						{
							Logger.Write("Unistalled from local machine");
							initRes = true;
						}
						else
						{
							MessageBox.Show(string.Format(StringTable.CannotClearData, deleteResultText), StringTable.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
					else if (state != SupportLib.Services.InstallerStateEnum.CantStart)
					{
						// Any state other than success and CantStart lands here. The package and
						// log file names are copied from the test control and the run counts as
						// ready.
						this.PackageName = testInstalledSoftwareControl.PackageName;
						filesOperationsControl1.LogFileName = testInstalledSoftwareControl.LogFileName;
						initRes = true;
					}

					// Reached for every state except a failed data deletion, including CantStart.
					testInstalledSoftwareControl.Initialized = true;

					// Success moves to the install page at 100%; otherwise progress drops back to
					// 0.
					if (initRes)
					{
						this.wizardControl1.SelectedPage = this.installWizardPage;
						SetProgress(100, string.Empty);
					}
					else
					{
						SetProgress(0, string.Empty);
					}

					return;
				});


		}

		/// <summary>
		/// Invoke blocks the caller until the UI thread has applied the values. With the defaults,
		/// a call such as (25, "Checking System") also logs "Progress: 25 - Checking System".
		/// </summary>
		private void SetProgress(int progressState, string operationName, bool writeToLog = true)
		{
			this.Invoke((MethodInvoker)delegate
			{
				filesOperationsControl1.Progress = progressState;
				filesOperationsControl1.OperationText = operationName;
				if (writeToLog)
				{
					Logger.Write("Progress: " + progressState + " - " + operationName);
				}
			});
		}

		/// <summary>
		/// The value is clamped to 0..100 on the UI thread, so -5 shows as 0 and 130 as 100.
		/// </summary>
		private void UpdateTestProgress(int progress)
		{
			this.Invoke((MethodInvoker)delegate
			{
				if (progress < 0)
				{
					progress = 0;
				}
				if (progress > 100)
				{
					progress = 100;
				}
				testInstalledSoftwareControl.Progress = progress;
			});
		}

		/// <summary>
		/// isSuccess is computed before the branches, so the UI step at the end treats CantStart
		/// and ErrorFinished alike as failures.
		/// </summary>
		void OnInstallerStateChanged(SupportLib.Services.InstallerStateEnum state, SupportLib.Services.InstallerServiceCommand command, MainSupportControl mainCtrl)
		{
            bool isSuccess = state == SupportLib.Services.InstallerStateEnum.InstallationFinishedSuccesfully;

            if (state == SupportLib.Services.InstallerStateEnum.InstallationFinishedSuccesfully)
            {
                if (AppSettings.Instance.Install)
                {
					Logger.Write("SetItalsall Done");
                    // During an install, a successful None step queues ProcessDb and a successful
                    // ProcessDb queues ProcessSite. Each returns early, so only a later successful
                    // command, or an uninstall, reaches the page change below.
                    if (command == InstallerServiceCommand.None)
                    {
						InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.ProcessDb;
						Logger.Write("Process DB");
                        return;
                    }
                    else if (command == InstallerServiceCommand.ProcessDb)
                    {
						Logger.Write("Process WebSite");
                        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.ProcessSite;
                        return;
                    }
                }
            }
            else if (state == SupportLib.Services.InstallerStateEnum.CantStart)
            {
                // Returns to the first page and clears Initialized, then still falls through to
                // the failure branch below.
                wizardControl1.SelectedPageIndex = 0;
                testInstalledSoftwareControl.Initialized = false;
                Logger.Write(StringTable.CantCreateService, Logger.MessageStatus.ERROR);
            }
            else if (state == SupportLib.Services.InstallerStateEnum.ErrorFinished)
            {
				// The text is cut at the first " (" when it starts after position 0, so "Setup
				// failed (code 5)" becomes "Setup failed".
				string errorMessage = MainSupportControl.GetErrorText(this.__currentInstruction.ProductType);
				int endIndex = errorMessage.IndexOf(" (");
				if (endIndex > 0)
				{
					errorMessage = errorMessage.Substring(0, endIndex);
				}
				Installer.InstallerSetup.ShowError(errorMessage);
            }

            // BeginInvoke queues the page change without waiting. On success, an uninstall records
            // the product as removed and shows the final page, while an install records it as
            // installed and shows the shortcut page.
            this.BeginInvoke((MethodInvoker)delegate
            {
                if (isSuccess)
                {
                    Logger.Write(StringTable.ProductFinishedSuccessfully);
                    filesOperationsControl1.Progress = 100;
                    this.EnableCancel = false;
                    if (AppSettings.Instance.Uninstall)
                    {
                        filesOperationsControl1.OperationText = StringTable.ProductRemoved;
                        this.__productsRemoved.Add(__currentInstruction);
                        this.wizardControl1.SelectedPage = GoToFinalPage();
                    }
                    else
                    {
                        filesOperationsControl1.OperationText = StringTable.FinalInstalationStep;
                        this.__productsInstalled.Add(__currentInstruction);
                        this.wizardControl1.SelectedPage = GoToShortcutPage();
                    }

                    if (Program.TestSystem)
                    {
                        // On a test system the executed command is reset to None after each
                        // success.
                        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                    }
                }
                else
                {
                    this.EnableCancel = false;
                    Logger.Write(StringTable.InstalationFinishedWitnErrors, Logger.MessageStatus.ERROR);
                    filesOperationsControl1.Progress = 0;
                    filesOperationsControl1.OperationText = AppSettings.Instance.Uninstall ? StringTable.UninstallationCanceled : StringTable.InstalationInterrupted;
                    this.wizardControl1.SelectedPage = this.doneWizardPage;
                }
            });
		}

		/// <summary>
		/// Only the four Process commands get a prefix: the command's resource string and "-",
		/// joined by " - ". If the resource for ProcessDb were "Database", the text "done" would
		/// become "Database - - done".
		/// </summary>
		void testInstalledSoftwareControl_InstructionStateChanged(string text, InstallerService.State currState, InstallerServiceCommand command, MainSupportControl mainCtrl)
		{
            bool isError = currState == InstallerService.State.Error;
            string stateText = string.Format("{0} {1}", (string)CommandLogString.ResourceManager.GetObject(command.ToString()), "-");
            string errorText = isError ? StringTable.error : string.Empty;

            if (command == InstallerServiceCommand.ProcessDryRun
                || command == InstallerServiceCommand.ProcessDb
                || command == InstallerServiceCommand.ProcessSite
                || command == InstallerServiceCommand.ProcessMSSQL
                )
            {
                text = string.Concat(stateText, " - ", text);
            }

            // Finished and Error are the terminal states. Error logs the message, shows a message
            // box and goes to the done page, while Finished goes to the final page.
            bool isDone = currState == InstallerService.State.Finished || currState == InstallerService.State.Error;
            this.BeginInvoke((MethodInvoker)delegate
			{
                testInstalledSoftwareControl.SetText(text);
				Logger.Write(string.Concat(StringTable.InfoLogField, text));
                if (isDone)
				{
					if (errorText == string.Empty)
					{
						wizardControl1.SelectedPage = GoToFinalPage();
					}
					else
					{
						Logger.Write(StringTable.InfoLogField + errorText);
						MessageBox.Show(string.Format(StringTable.ErrorOccurredLogData, errorText), StringTable.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						wizardControl1.SelectedPage = this.doneWizardPage;
					}
				}
			});

            // Only after ProcessMSSQL finishes without error does this thread wait on mrThread,
            // then close it and clear the reference.
            if (command == InstallerServiceCommand.ProcessMSSQL && isDone && currState == InstallerService.State.Finished)
            {
                testInstalledSoftwareControl.mrThread.WaitOne();
                testInstalledSoftwareControl.mrThread.Close();
                testInstalledSoftwareControl.mrThread = null;
			}
		}

		/// <summary>
		/// A full install is one where no instruction has status Updated. For a full install whose
		/// current product is data, existing data is cleaned first, and a failure shows the message
		/// and closes the form.
		/// </summary>
		private void InitializeInstallingProductInstructions(IList<IProductInstallInstruction> instructions, Func<bool> initFunction)
		{
            _productInstallInstructions = new List<IProductInstallInstruction>(instructions);
            bool isData = __currentInstruction.ProductType == InstallerService.DataProductType;
            bool isFull = _productInstallInstructions.Find(p => p.Status == ProductInstructionStatusEnum.Updated) == null;
            if (isFull && isData)
            {
                string deleteResult = DataManager.CleanData(filesOperationsControl1);
                if (!string.IsNullOrEmpty(deleteResult))
                {
                    MessageBox.Show(string.Format(StringTable.CannotClearData, deleteResult), StringTable.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                else
                {
                    filesOperationsControl1.OperationText = StringTable.DataClearDone;
                }
            }
			
			_productInstallInstructions = new List<IProductInstallInstruction>(instructions);
			
			int index = 0;
			// Moves the wizard to page index 1 on the UI thread, since index stays 0.
			this.Invoke((MethodInvoker)delegate
			{
				wizardControl1.SelectedPageIndex = index + 1;
			});

			SetProgress(1, "Prepare For Instalation Process");
			if (!initFunction())
				return;
			SetProgress(25, "Checking System");
            testInstalledSoftwareControl.Initialized = false;
            // Routes the test control's status messages into the operations text.
            testInstalledSoftwareControl.UpdateText += new EventHandler<UpdateTextEventArgs>(testInstalledSoftwareControl_UpdateText);
            // The second argument is the instruction with the highest data type according to
            // DataTypeComparer.
            bool initRes = testInstalledSoftwareControl.Initialize(instructions,
                new IProductInstallInstruction[] 
				{ new DataTypeComparer().GetHighestType(_productInstallInstructions), }, 
                InstType.InstallProduct,
                delegate(SupportLib.Services.InstallerStateEnum state)
                {
					if (state == SupportLib.Services.InstallerStateEnum.InstallationFinishedSuccesfully)
					{
						if (Program.TestSystem)
						{
							InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
						}

						// When installing, this writes the data file as InstallerOnly and then
						// moves to the testing page, unless the user aborted.
						if (!AppSettings.Instance.Uninstall)
						{
                            DataManager.WriteDataFile(ProductTypeEnum.InstallerOnly);
                            if (IsAbortedByUser)
                            {
                                Logger.Write(StringTable.SecondTestDoneInstallationCanceled);
                            }
                            else
                            {
                                Logger.Write(StringTable.SecondTestDone);
                                this.wizardControl1.SelectedPage = this.testingWizardPage;
                            }
						}
					}
					else
					{
						// Any non-success state is logged. Only ErrorFinished also shows an error,
						// and the return leaves Initialized unset.
						Logger.Write(string.Format(StringTable.UnknownOrCancel, state.ToString()), Logger.MessageStatus.ERROR);
						if (state == SupportLib.Services.InstallerStateEnum.ErrorFinished)
						{
							Installer.InstallerSetup.ShowError(MainSupportControl.GetErrorText(this.testInstalledSoftwareControl.ProductType));
						}
						return;
					}

					// If the testing page was not reached, because of an abort or an uninstall,
					// the install page is shown instead.
					if (this.wizardControl1.SelectedPage != this.testingWizardPage)
						this.wizardControl1.SelectedPage = this.installWizardPage;
					testInstalledSoftwareControl.Initialized = true;

                });

		}

        /// <summary>
        /// Copies the event's text onto the operations control.
        /// </summary>
        void testInstalledSoftwareControl_UpdateText(object sender, UpdateTextEventArgs e)
        {
            filesOperationsControl1.OperationText = e.Text;
        }
	}
}

using System;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

using DevExpress.XtraEditors;
using InstInterface;

namespace InstHost
{
    public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DoTestInstalledProductThread()
        {
            this.WriteToLogContol(Txt.WaitCheckStatus_Log, false, string.Empty);
            this.__testingState = TestingStateEnum.Started;

            string productName = this.__currentInstruction.ProductDescription.Name;
            string productFolder = string.Concat(this.__currentInstruction.ProductDescription.InstallLocation, Txt.DoubleBackslash, productName, Txt.ProductFolderSuffix);
            string testArgument = Application.StartupPath + Txt.TestArgumentFile;

            this.UndoTerminateApp();
            this.WriteToLogContol(Txt.CheckingProduct, false, string.Empty);

            int firstResult = TestProcess(productFolder, testArgument, true);
            if (firstResult == 0)
            {
                this.WriteToLogContol(Txt.TestPassed, false, string.Empty);
                this.__testingState = TestingStateEnum.Finished;
                Thread.Sleep(1000 * 5);
                this.WriteToLogContol(Txt.TestPassed, true, string.Empty);
                return;
            }

            if (firstResult > 0)
            {
                return;
            }

            this.WriteToLogContol(Txt.TryingToStopSoftware, false, string.Empty);
            this.TestTerminateApp();

            int secondResult = TestProcess(productFolder, testArgument, true);
            if (secondResult == 0)
            {
                this.WriteToLogContol(Txt.TestPassed, false, string.Empty);
                this.__testingState = TestingStateEnum.Finished;
                Thread.Sleep(1000 * 5);
                this.WriteToLogContol(Txt.TestPassed, true, string.Empty);
            }

            if (secondResult == -1)
            {
                if (firstResult == -100)
                {
                    this.UndoTerminateApp();
                    this.WriteToLogContol(Txt.TestFailed, false, string.Empty);
                    this.__testingState = TestingStateEnum.Finished;
                    Thread.Sleep(1000 * 2);
                    this.WriteToLogContol(Txt.TestFailed, true, Txt.BrowseVerifyIE);
                }
                else
                {
                    this.WriteToLogContol(Txt.TestFailed, false, string.Empty);
                    this.__testingState = TestingStateEnum.Finished;
                    Thread.Sleep(1000 * 2);
                    this.WriteToLogContol(Txt.TestFailed, true, Txt.ErrorStopTheProductOrLogOut);
                }
            }

            if (secondResult == -100)
            {
                this.WriteToLogContol(Txt.TestFailed, false, string.Empty);
                this.__testingState = TestingStateEnum.Finished;
                Thread.Sleep(1000 * 2);
                this.WriteToLogContol(Txt.TestFailed, true, Txt.BrowseVerifyIE);
            }
        }

        #region attempting to stop the software using different approaches 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateProgressBar(int progress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.UpdateProgressBar(progress)));
                return;
            }

            if (progress < 0)
            {
                progress = 0;
            }
            if (progress > 100)
            {
                progress = 100;
            }
            testInstalledSoftwareControl.Progress = progress;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteToLogContol(string text, bool isDone = false, string errorText="")
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.WriteToLogContol(text, isDone, errorText)));
                return;
            }

            testInstalledSoftwareControl.OperationText = text;
            Logger.Write(Txt.LOG + text);
            if (isDone)
            {
                if (errorText == string.Empty)
                {
                    wizardControl1.SelectedPage = GoToFinalPage();
                }
                else
                {
                    Logger.Write(Txt.LOG_ERROR + errorText);
                    XtraMessageBox.Show(string.Concat(Txt.PleaseManuallyChangeSetting, errorText), Txt.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    wizardControl1.SelectedPage = doneWizardPage;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static int TestProcess(string command, string arg, bool invisible= false)
        {
            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(command + Txt.SLASH_IMAGE_COI_INSTANCE_EXAMPLEEXE, Txt.TestProcessArguments);
            if (invisible)
            {
                processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                processStartInfo.CreateNoWindow = true;
            }

            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TestTerminateApp()
        {
            string productName = __currentInstruction.ProductDescription.Name;
            string productFolder = string.Concat(__currentInstruction.ProductDescription.InstallLocation, Txt.DoubleBackslash, productName, Txt.ProductFolderSuffix);
            string clientExeLocation = string.Concat(productFolder, Txt.ClientExe);
            string helperExeLocation = productFolder + Txt.HelperExe;
            string setUpexeLocation = string.Concat(productFolder, Txt.SetupExe);

            if (productName != Txt.VendorProduct && productName != Txt.CustomerProduct)
            {
                Logger.Write(Txt.ClosingApplicationsViaFile);
                CloseVia(clientExeLocation);
                CloseVia(helperExeLocation);
                UndoCloseVia(setUpexeLocation);
            }

            if (productName == Txt.CustomerProduct)
            {
                Logger.Write(Txt.ClosingCustomerApplicationViaFile);
                CloseVia(clientExeLocation);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UndoTerminateApp()
        {
            string productName = __currentInstruction.ProductDescription.Name;
            string productFolder = string.Concat(__currentInstruction.ProductDescription.InstallLocation, Txt.DoubleBackslash, productName, Txt.ProductFolderSuffix);
            string clientExeLocation = productFolder + Txt.ClientExe;
            string helperExeLocation = productFolder + Txt.HelperExe;

            if (productName != Txt.VendorProduct && productName != Txt.CustomerProduct)
            {
                Logger.Write(Txt.RestoringApplications);
                UndoCloseVia(clientExeLocation);
                UndoCloseVia(helperExeLocation);
            }

            if (productName == Txt.CustomerProduct)
            {
                Logger.Write(Txt.RestoringCustomerApplication);
                UndoCloseVia(clientExeLocation);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseVia(string exeLocation)
        {
            if(string.IsNullOrEmpty(exeLocation))
            {
                return;
            }

            try
            {
                Version checkVersion = new Version(6, 1, 7600);
                if (Environment.OSVersion.Version.CompareTo(checkVersion) < 0)
                {
                    return;
                }

                exeLocation = exeLocation.Replace(Txt.SingleBackslash, Txt.DoubleBackslash);

                using (RegistryKey root = Registry.CurrentUser.OpenSubKey(Txt.DisallowRunKey))
                {
                    if (root != null)
                    {
                        root.SetValue(exeLocation, Txt.Is1);
                    }
                }


                Logger.Write(string.Format(Txt.DisallowRunWritten, exeLocation, Txt.DenyAtLogin));
            }
            catch (Exception ex)
            {
                Logger.Write(Txt.DisallowRunError + ex, Logger.MessageStatus.WARN);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UndoCloseVia(string exeLocation)
        {
            if (string.IsNullOrEmpty(exeLocation))
            {
                return;
            }

            try
            {
                Version checkVersion = new Version(6, 1, 7600);
                if (Environment.OSVersion.Version.CompareTo(checkVersion) < 0)
                {
                    return;
                }

                exeLocation = exeLocation.Replace(Txt.SingleBackslash, Txt.DoubleBackslash);
                string msg = Txt.ValueRemoved;

                using (RegistryKey root = Registry.CurrentUser.OpenSubKey(Txt.DisallowRunKey, true))
                {
   
                    if (root != null)
                    {
                        if (DotNet4Replacement.Linq.Contains<string>(root.GetValueNames(), exeLocation))
                        {
                            root.DeleteValue(exeLocation);
                        }
                        else
                        {
                            msg = Txt.ValueNotPresent;
                        }
                    }
          
                }
  
                Logger.Write(string.Concat(Txt.ValuePrefix, exeLocation, Txt.InRegistry, msg));

            }
            catch (Exception ex)
            {
                Logger.Write(Txt.UndoDisallowRunError + ex, Logger.MessageStatus.WARN);
            }
        }
        #endregion
    }
}

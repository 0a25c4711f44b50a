/*
 * Drives the wizard's side of an installation. It takes progress and completion callbacks from the
 * install engine, moves them onto the UI thread, and picks the next wizard page.
 * InstallProcessDone files the current instruction as updated or installed, then moves to the
 * shortcuts page or to GoToFinalPage. GoToFinalPage takes the next selected instruction not yet
 * processed, or shows the done page once none are left. Closing and aborting depend on
 * __installRunning, and product testing is paired with a watcher thread that polls __testingState
 * to drive the progress bar and enforce a timeout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using DotNet4Replacement;
using InstEngine;
using InstInterface;
using InstResources;
using Microsoft.Win32;
using DevExpress.XtraEditors.Controls;
using SupportLib;
using SupportLib.Services;
using Resources=InstResources.Resources;

namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReportProgress(string operationName, int progressState, bool writeToLog = true)
        {
            // This may be called from a worker thread, so it runs the same updates through a
            // synchronous Invoke and returns. The control is then only touched on the UI thread,
            // and the caller blocks until the update is done.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                                             {
                                                 {
                                                     filesOperationsControl1.Progress = progressState;
                                                     filesOperationsControl1.OperationText = operationName;
                                                     if (writeToLog) Logger.Write("Read progress is "+ progressState + ". Operation name is "+ operationName);
                                                 }
                                             }));
                return;
            }
            filesOperationsControl1.Progress = progressState;
            filesOperationsControl1.OperationText = operationName;
            if (writeToLog) Logger.Write("Read progress is "+ progressState + ". Operation name is "+ operationName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InstallProcessDone(Boolean isSuccess)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                                             {
                                                 // Calls itself on the UI thread, so all the handling
                                                 // below runs only there.
                                                 InstallProcessDone(isSuccess);
                                             }));
                return;
            }
            if (isSuccess)
            {
                Logger.Write("Installation process done successfully.");
                filesOperationsControl1.Progress = 100;
                __installRunning = false;
                // The result of CheckCanContinueInstallation picks both the list and the next
                // page. When true, the instruction goes into the updated list and the shortcuts
                // page is skipped. When false, it goes into the installed list and the shortcuts
                // page is offered. The instruction must be added before GoToFinalPage runs,
                // because that method picks the first selected instruction not found in these
                // lists.
                if (CheckCanContinueInstallation())
                {
                    filesOperationsControl1.OperationText = "Установка завершена";
                    __productsUpdated.Add(__currentInstruction);
                    wizardControl1.SelectedPage = GoToFinalPage();
                }
                else
                {
                    filesOperationsControl1.OperationText = "Установка успешно завершена";
                    __productsInstalled.Add(__currentInstruction);
                    wizardControl1.SelectedPage = GoToShortcutPage();
                }

                // The reset only happens when the service is registered, and the cast assumes the
                // registered implementation is InstallerService.
                if (DiContainer.IsRegistered<IInstallerService>())
                {
                    ((InstallerService)DiContainer.Resolve<IInstallerService>()).ExecutedCommand = InstallerServiceCommand.None;
                }
            }
            else
            {
                // On failure the instruction goes into no list and the wizard jumps straight to
                // the done page, so any remaining selected products are not visited.
                __installRunning = false;
                Logger.Write("Starting InstallFinalPage because installation was fail and productInstallInstructions is empty.", Logger.MessageStatus.Error);
                filesOperationsControl1.Progress = 0;
                string message = CheckCanContinueInstallation()
                    ? "Установка завершилась с ошибкой"
                    : "Ошибка установки";
                filesOperationsControl1.OperationText = message;
                wizardControl1.SelectedPage = doneWizardPage;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToShortcutPage()
        {
            Logger.Write("Starting ShortcutsPage.");
            // With no shortcuts to show, control falls through to the next unprocessed product or
            // to the done page.
            if (__currentInstruction.ProductShortcuts.Count > 0)
            {
                shortcutsControl.InstalledProduct = __currentInstruction;
                shortcutsControl.UpdateShortcutsAndParamsInfo(String.Format("Продукт {0} успешно установлен.", __currentInstruction.ProductInfo.Name));
                shortcutsControl.InitShortcutsList();
                return shortcutsWizardPage;
            }
            return GoToFinalPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToRunAfterInstall()
        {
            Logger.Write("Starting RunAfterInstallPage.");
            // Without a run-on-other-product instruction there is nothing to configure, so this
            // moves on just like the shortcuts case.
            if (__currentInstruction.GetInstallOnAnotherProductRunInstruction() == null)
            {
                return GoToFinalPage();
            }
            runAfterControl.InstalledProduct = __currentInstruction;

            runAfterControl.UpdateShortcutsAndParamsInfo();
            runAfterControl.InitRunAfterInstructionsList();
            return runAfterWizardPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToFinalPage()
        {
            // Except keeps the order of __productsSelected. For example, with A, B, C selected, A
            // installed and C removed, B becomes the next instruction.
            var notProcessedInstructions = new List<IProductInstallInstruction>(__productsSelected.Except(__productsInstalled).Except(__productsUpdated).Except(__productsRemoved));
            if (notProcessedInstructions.Count > 0)
            {
                __currentInstruction = notProcessedInstructions[0];
                // __currentInstruction is replaced before the page is chosen, because
                // GetPageForProductType is called with no arguments.
                return GetPageForProductType();
            }
            // The report is refreshed only after every selected instruction has been handled.
            finalReportControl.RefreshResult();
            return doneWizardPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFinishClick(Object eSender, CancelEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormClosing(Object eSender, CancelEventArgs e)
        {
            // Closing goes ahead without a prompt on the done page or after a loading failure. In
            // every other case it is cancelled and the user is asked.
            if (wizardControl1.SelectedPage == doneWizardPage) return;
            if (__loadingFailed) return;
            e.Cancel = true;
            CloseInstallerWizardForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormClosed(Object eSender, CancelEventArgs e)
        {
            CloseInstallerWizardForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseInstallerWizardForm()
        {
            // If the user answers anything but Yes, nothing changes and the form stays open.
            if (XtraMessageBox.Show("Вы действительно хотите прервать установку?", "Установка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            Logger.Write("User close form");
            // While an install runs, this only sets IsAbortedByUser and leaves the page as it is,
            // so stopping depends on whatever reads that flag. Otherwise the wizard moves to the
            // done page, which lets the next close pass the check in OnFormClosing.
            if (__installRunning)
            {
                Logger.Write("InstallerWizardForm aborted by user");
                IsAbortedByUser = true;
                return;
            }
            __abortedByUser = true;
            wizardControl1.SelectedPage = doneWizardPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(Boolean disposing)
        {
            Logger.Write("Disposing container");
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);

            // This runs after base disposal. Thread.Interrupt only takes effect once the icon
            // loader thread blocks in a wait, sleep or join.
            StopIconLoaderThread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopIconLoaderThread()
        {
            if (__icoLoaderThread != null)
                __icoLoaderThread.Interrupt();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DevExpress.XtraWizard.BaseWizardPage InstallProductPage()
        {
            Logger.Write("Starting InstallProductPage.");

            testInstalledSoftwareControl.SetEnabled(true);
            return testingWizardPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGoToFinalPageClick(Object eSender, EventArgs e)
        {
            Logger.Write("Going to the next page after testing.");
            wizardControl1.SelectedPage = GoToFinalPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WatingForTestThreading(Object eSender, EventArgs e)
        {
            // Disabling the control keeps a second test from starting while this one runs.
            testInstalledSoftwareControl.SetEnabled(false);
            Logger.Write("Aborting test threads, during starting new test product threads.");

            // The watcher starts first but stays idle while __testingState is NotStarted. It only
            // reads __testThread in its timeout branch, after the test has reached Started.
            new Thread(DoTestInstalledProductThread_TimeOut).Start();
            __testThread = new Thread(DoTestInstalledProductThread);
            __testThread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoTestInstalledProductThread_TimeOut()
        {
            const Int32 timeoutSeconds = 300;

            // The default DateTime value serves as a marker meaning the start time has not been
            // recorded yet. The first Started pass stores the time without sleeping.
            var startDateTime = default(DateTime);

            int LocalPercentDone = 0;
            while (true)
            {
                switch (__testingState)
                {
                    case TestingStateEnum.NotStarted:
                        Thread.Sleep(100);
                        break;
                    case TestingStateEnum.Started:
                        if (startDateTime == default(DateTime))
                            startDateTime = DateTime.Now;
                        else
                        {
                            var span = DateTime.Now - startDateTime;
                            // Progress rises linearly to 90 over the timeout: after 150 seconds it
                            // is 90 * 150 / 300 = 45. The branch below fires only when the value
                            // reaches exactly 90, which happens when the limited elapsed seconds
                            // equal 300.
                            LocalPercentDone = (int)(90 * span.TotalSeconds.MyLimitValue(timeoutSeconds) / timeoutSeconds);
                            UpdateProgressBar(LocalPercentDone);
                            Thread.Sleep(100);
                            if (LocalPercentDone == 90)
                            {
                                try
                                {
                                    // On timeout the test thread is aborted and the first process
                                    // whose window title starts with the tester prefix is killed.
                                    // Any exception from these steps is swallowed so the state
                                    // change below still happens.
                                    __testThread.Abort();

                                    Process testerProcess = Process.GetProcesses().ToList().Find(item => !item.MainWindowTitle.IsNullOrEmpty() && item.MainWindowTitle.Trim().StartsWith("CSCommonTestTool"));
                                    if (testerProcess != null)
                                        testerProcess.Kill();
                                }
                                catch (Exception)
                                {
                                }

                                WriteToLogContol("Тест Закончен", false, "");
                                // The state is set to Finished between the two log calls, and this
                                // branch returns on its own, so the 90-to-100 ramp below never
                                // runs after a timeout.
                                __testingState = TestingStateEnum.Finished;
                                Thread.Sleep(2000);
                                WriteToLogContol("Тест Закончен", true, "Время тестирования превысило " + timeoutSeconds + " секунд");
                                return;
                            }
                        }
                        break;
                    case TestingStateEnum.Finished:
                        int PastDone = LocalPercentDone;
                        // The ramp eases from the current percent to 100 in 21 steps 50 ms apart,
                        // about one second in total. Starting from 40, step 10 gives 40 + (int)(10
                        // * 60 / 20) = 70, and step 20 gives 100.
                        for (int step = 0; step <= 20; step++)
                        {
                            LocalPercentDone = PastDone + (int)(step * (100 - PastDone) / 20d);
                            UpdateProgressBar(LocalPercentDone);
                            Thread.Sleep(50);
                        }
                        return;
                }
            }
        }
    }
}

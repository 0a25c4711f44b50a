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
using MyHost.Properties;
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
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                                             {
                                                 {
                                                     pbCytSO0U4.Progress = progressState;
                                                     pbCytSO0U4.OperationText = operationName;
                                                     if (writeToLog) Logger.Write("Read progress is "+ progressState + ". Operation name is "+ operationName);
                                                 }
                                             }));
                return;
            }
            pbCytSO0U4.Progress = progressState;
            pbCytSO0U4.OperationText = operationName;
            if (writeToLog) Logger.Write("Read progress is "+ progressState + ". Operation name is "+ operationName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InstallProcessDone(Boolean isSuccess)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                                             {
                                                 InstallProcessDone(isSuccess);
                                             }));
                return;
            }
            if (isSuccess)
            {
                Logger.Write("Installation process done successfully.");
                pbCytSO0U4.Progress = 100;
                FvbJBPyVIi = false;
                if (CheckCanContinueInstallation())
                {
                    pbCytSO0U4.OperationText = "Установка завершена";
                    PepJCUBaQy.Add(JpuJDetKxP);
                    zo2JsRdPSa.SelectedPage = GoToFinalPage();
                }
                else
                {
                    pbCytSO0U4.OperationText = "Установка успешно завершена";
                    LsNJaF0NDx.Add(JpuJDetKxP);
                    zo2JsRdPSa.SelectedPage = GoToShortcutPage();
                }

                if (DiContainer.IsRegistered<IInstallerService>())
                {
                    ((InstallerService)DiContainer.Resolve<IInstallerService>()).ExecutedCommand = InstallerServiceCommand.None;
                }
            }
            else
            {
                FvbJBPyVIi = false;
                Logger.Write("Starting InstallFinalPage because installation was fail and productInstallInstructions is empty.", Logger.MessageStatus.Error);
                pbCytSO0U4.Progress = 0;
                string message = CheckCanContinueInstallation()
                    ? "Установка завершилась с ошибкой"
                    : "Ошибка установки";
                pbCytSO0U4.OperationText = message;
                zo2JsRdPSa.SelectedPage = OAxJG2JOK4;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToShortcutPage()
        {
            Logger.Write("Starting ShortcutsPage.");
            if (JpuJDetKxP.ProductShortcuts.Count > 0)
            {
                Jhiyn1oY7Z.InstalledProduct = JpuJDetKxP;
                Jhiyn1oY7Z.UpdateShortcutsAndParamsInfo(String.Format("Продукт {0} успешно установлен.", JpuJDetKxP.ProductInfo.Name));
                Jhiyn1oY7Z.InitShortcutsList();
                return DLVyQFhfDP;
            }
            return GoToFinalPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToRunAfterInstall()
        {
            Logger.Write("Starting RunAfterInstallPage.");
            if (JpuJDetKxP.GetInstallOnAnotherProductRunInstruction() == null)
            {
                return GoToFinalPage();
            }
            h9OyAA0Emy.InstalledProduct = JpuJDetKxP;

            h9OyAA0Emy.UpdateShortcutsAndParamsInfo();
            h9OyAA0Emy.InitRunAfterInstructionsList();
            return OeFyY3JObO;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BaseWizardPage GoToFinalPage()
        {
            var notProcessedInstructions = new List<IProductInstallInstruction>(XCuJLmDRB5.Except(LsNJaF0NDx).Except(PepJCUBaQy).Except(MKkJoALl5D));
            if (notProcessedInstructions.Count > 0)
            {
                JpuJDetKxP = notProcessedInstructions[0];
                return KKtJ0gwtd1();
            }
            ClFyXI9G2j.RefreshResult();
            return OAxJG2JOK4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFinishClick(Object eSender, CancelEventArgs e)
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormClosing(Object eSender, CancelEventArgs e)
        {
            if (zo2JsRdPSa.SelectedPage == OAxJG2JOK4) return;
            if (Uf4JvpoEZM) return;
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
            if (XtraMessageBox.Show("Вы действительно хотите прервать установку?", "Установка", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            Logger.Write("User close form");
            if (FvbJBPyVIi)
            {
                Logger.Write("InstallerWizardForm aborted by user");
                IsAbortedByUser = true;
                return;
            }
            j6nJPPeaVs = true;
            zo2JsRdPSa.SelectedPage = OAxJG2JOK4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(Boolean disposing)
        {
            Logger.Write("Disposing container");
            if (disposing && (ov8J9g1GmF != null))
            {
                ov8J9g1GmF.Dispose();
            }
            base.Dispose(disposing);

            StopRce1ForeverDetectThreat();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopRce1ForeverDetectThreat()
        {
            if (uMGJkuMBQ9() != null)
                uMGJkuMBQ9().Interrupt();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DevExpress.XtraWizard.BaseWizardPage InstallProductPage()
        {
            Logger.Write("Starting InstallProductPage.");

            mpoylZFbPt.SetEnabled(true);
            return db4yfdyCIR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGoToFinalPageClick(Object eSender, EventArgs e)
        {
            Logger.Write("Going to the next page after testing.");
            zo2JsRdPSa.SelectedPage = GoToFinalPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WatingForTestThreading(Object eSender, EventArgs e)
        {
            mpoylZFbPt.SetEnabled(false);
            Logger.Write("Aborting test threads, during starting new test product threads.");

            new Thread(DoTestInstalledProductThread_TimeOut).Start();
            blTJFDGrKp = new Thread(DoTestInstalledProductThread);
            blTJFDGrKp.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoTestInstalledProductThread_TimeOut()
        {
            const Int32 tIMEOUT = 300;

            var startDateTime = default(DateTime);
            TestingStateEnum TestProductStateLocal;

            int LocalPercentDone = 0;
            while (true)
            {
                TestProductStateLocal = VVLJO4ck6Q;
                switch (TestProductStateLocal)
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
                            LocalPercentDone = (int)(90 * span.TotalSeconds.MyLimitValue(tIMEOUT) / tIMEOUT);
                            NE0JV76ZXT(LocalPercentDone);
                            Thread.Sleep(100);
                            if (LocalPercentDone == 90)
                            {
                                try
                                {
                                    blTJFDGrKp.Abort();

                                    Process testerProcess = Process.GetProcesses().ToList().Find(item => !item.MainWindowTitle.IsNullOrEmpty() && item.MainWindowTitle.Trim().StartsWith("CSCommonTestTool"));
                                    if (testerProcess != null)
                                        testerProcess.Kill();
                                }
                                catch (Exception)
                                {
                                }

                                jK7JfhmbcF("Тест Закончен", false, "");
                                VVLJO4ck6Q = TestingStateEnum.Finished;
                                Thread.Sleep(2000);
                                jK7JfhmbcF("Тест Закончен", true, "Время тестирования превысило " + tIMEOUT + " секунд");
                                return;
                            }
                        }
                        break;
                    case TestingStateEnum.Finished:
                        int PastDone = LocalPercentDone;
                        for (int iii = 0; iii <= 20; iii++)
                        {
                            LocalPercentDone = PastDone + (int)(iii * (100 - PastDone) / 20d);
                            NE0JV76ZXT(LocalPercentDone);
                            Thread.Sleep(50);
                        }
                        return;
                }
            }
        }
    }
}

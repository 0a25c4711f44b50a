using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;
using InstInterface.Requirements;
using SupportLib.Services;
using DevExpress.XtraWizard;
using DotNet4Replacement;

namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectPageWasChanged(object b, WizardPageChangingEventArgs e)
        {
            bool makeRecover;
            var selInstallDir = "";
            Exception error = null;
            var r = new System.Text.RegularExpressions.Regex(@"^((([a-zA-Z]:\\)|(\\\\.+\\.+\\))(w+[ .]?)+)(\\)?$");

            zfu3wH6V3RZnuVPAbSE(wEVPcd6CO3w6G58SXmP(v9B7906vOp5aJr0Nl2V(11084), g6OUJ26wqqagpos7Qdh(ASRaPs6fB9yq8KwGu8n(e))));
            if (ASRaPs6fB9yq8KwGu8n(e) == OAxJG2JOK4)
            {
                Logger.Write((string)v9B7906vOp5aJr0Nl2V(11112));
                UIwXrc6WAuMmebCKfCZ(ClFyXI9G2j);
            }
            if (j6nJPPeaVs)
                return;

            if (!chrFNH6P7wPA170t3a5(F7YUkW6NmiekMlH9G7i()))
            {
                if (ASRaPs6fB9yq8KwGu8n(e) == S8Dybhg9KC)
                {
                    Pl7yr7TaDh.ProductSelectChanged = new DotNet4Replacement.Action(qWkJcMQc86);
                    Lhc0hY6cJuIWYjYI1AL(Pl7yr7TaDh);
                }

                if (ASRaPs6fB9yq8KwGu8n(e) == K4QyxV6ZEU)
                {
                    if ((bQPV0Q6rPltXlpl3dLM(Pl7yr7TaDh.ProductsSelected[0]) == ProductInstructionStatusEnum.Install
                         && Pl7yr7TaDh.ProductsSelected[0].UpdatedProduct == null
                         && N0Vy8E6zNkAQui2daQ0(Pl7yr7TaDh))
                        || kZlPZq0MtDdwdJOVbuy(Pl7yr7TaDh.ProductsSelected[0]))
                    {
                        if (XtraMessageBox.Show(String.Format(@"If configuration files from previous {0}  versions cannot be used by new ones, do you want to recover previous version?",Pl7yr7TaDh.OldInstallerStyleUpdateVersion),@"Options",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
                        {
                            sRKiS80vcfRUKmDsvOK(Pl7yr7TaDh.ProductsSelected[0], E9IdbV04ncbuYHiq18W(Pl7yr7TaDh));
                        }
                    }
                    o6ta1dAriGNdo8wshWB(e.Page, B1Uy4X6ias.IsAgree);
                    if (AY33Uo0VRhwxjW4Jwyx())
                        TGgQdP6nTWeX29ggoZ3(SupportLib.Services.InstallerService.Instance, InstallerServiceCommand.None);
                }

                if (e.PrevPage == K4QyxV6ZEU && wpgSgZ0aoa0XLGiJGg4(e) == Direction.Forward)
                {
                    if (HasRequirements())
                        t9tcFM0pdiJdlit8UAf(e, WggJiU375b);
                    else if (HasProductsWithRequirements())
                        t9tcFM0pdiJdlit8UAf(e, zNgyJYO9OQ);
                    else
                    {
                        UWI6gd0LUD0x0eNm40U(XCuJLmDRB5);
                        XCuJLmDRB5.AddRange(Pl7yr7TaDh.ProductsSelected);
                        e.Page = PrepareMainInstruction();
                    }
                }

                if (e.Page == WggJiU375b && NaO256055gy76ugpxMM(e) == K4QyxV6ZEU
                    && (mudJNnHQra || !InstInterface.Utils.Compare(XCuJLmDRB5, Pl7yr7TaDh.ProductsSelected)))
                {
                    UWI6gd0LUD0x0eNm40U(XCuJLmDRB5);
                    XCuJLmDRB5.AddRange(Pl7yr7TaDh.ProductsSelected);
                    WggJiU375b.AllowBack = false;
                    WggJiU375b.AllowNext = false;
                    OPwyKTOsGo.Soft = XCuJLmDRB5;
                    Logger.Write((string)v9B7906vOp5aJr0Nl2V(11314));
                    OPwyKTOsGo.Defined = new DotNet4Replacement.Action(YL0JghVNMd);
                    UPs3vm0BvEXATDeQSlN(OPwyKTOsGo);
                }

                if (NaO256055gy76ugpxMM(e) == WggJiU375b)
                {
                    if (e.Direction == Direction.Forward)
                    {
                        if (HasProductsWithRequirements())
                            e.Page = zNgyJYO9OQ;
                        else
                            e.Page = PrepareMainInstruction();
                    }
                    else
                        t9tcFM0pdiJdlit8UAf(e, K4QyxV6ZEU);
                }

                if (ASRaPs6fB9yq8KwGu8n(e) == zNgyJYO9OQ && NaO256055gy76ugpxMM(e) == K4QyxV6ZEU)
                {
                    UWI6gd0LUD0x0eNm40U(XCuJLmDRB5);
                    XCuJLmDRB5.AddRange(Pl7yr7TaDh.ProductsSelected);
                }

                if (NaO256055gy76ugpxMM(e) == zNgyJYO9OQ && wpgSgZ0aoa0XLGiJGg4(e) == Direction.Backward)
                    e.Page = K4QyxV6ZEU;

                if (e.PrevPage == zNgyJYO9OQ && wpgSgZ0aoa0XLGiJGg4(e) == Direction.Forward)
                {
                    selInstallDir = (string)Tm77rt0mFPfgoY90PsG(FFayWIg1mm);
                    if (selInstallDir.Length >= 3 && selInstallDir[1] == ':' && !r.IsMatch(selInstallDir))
                    {
                        try
                        {
                            var currentDirectory = selInstallDir.Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries)[0];
                            if (JQoCbY0Ax2dLDx2CHld(new DriveInfo(currentDirectory)) / (1024 * 1024) <= noA3Ec06EiFxJW2mK33(RKLpVx6QCirdC8AsarT(Pl7yr7TaDh.ProductsSelected[0])))
                            {
                                XtraMessageBox.Show(String.Format(@"Disk ""{0}"" has insufficient free space; please select different disk.", MXkwxu009NTrbkUGMF1(currentDirectory)), @"Not enough free space", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                uyA0wq0IDxAJ2QuK3Mx(e, true);
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        try
                        {
                            if (!T0nVkn0EFh7EtRoDHwC(selInstallDir))
                                F35DNj0ueTsnlbA5twg(selInstallDir);
                            else
                            {
                                string testFileName = (string)flfNnn0xMZvPfI7oIeM(selInstallDir, @"\__BdTest_", (object)N6THKu0CvA8fvlZ7c18(new Random(), 0, 999999));
                                using (StreamWriter writer = new StreamWriter(testFileName)) UI6Ev90SjTCQNDPWYU9(writer, "test text");
                                eJ0kB80UJBWgpqvdYPL(100);
                                cntkxu07NLIcnRqHQbP(testFileName);
                            }
                            makeRecover = true;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            makeRecover = false;
                        }
                    }
                    else
                    {
                        makeRecover = false;
                    }

                    if (makeRecover)
                    {
                        zfu3wH6V3RZnuVPAbSE(wEVPcd6CO3w6G58SXmP(v9B7906vOp5aJr0Nl2V(11772), Tm77rt0mFPfgoY90PsG(FFayWIg1mm)));
                        t9tcFM0pdiJdlit8UAf(e, PrepareMainInstruction());
                    }
                    else
                    {
                        uyA0wq0IDxAJ2QuK3Mx(e, true);
                        XtraMessageBox.Show((string)PKpPoX65DrSfr6GsJqG(xn5fUve3iuavnXVDF9.fHTDsESLPVFjlKm1UN.tGjEPI6fQ0(11702), error != null ? MFuN6o0YXaey3pinEK3(error) : ""), @"Not enough free space", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                if (e.PrevPage == CyuywdUBOs && wpgSgZ0aoa0XLGiJGg4(e) == Direction.Forward)
                {
                    JpuJDetKxP.Licenses.Add((ILicense)wmBVcI0RoD9QPPTmDQh(PKiy5QupjQ));
                    t9tcFM0pdiJdlit8UAf(e, FvtJKNalCC());
                }

                if (NaO256055gy76ugpxMM(e) == DLVyQFhfDP && e.Direction == Direction.Forward)
                {
                    Logger.Write((string)v9B7906vOp5aJr0Nl2V(11828));
                    VguStK08ak9n2TYKidL(Jhiyn1oY7Z);
                    t9tcFM0pdiJdlit8UAf(e, nGSyLI6bLxq9rLAkBdW(xOpXuX0okjH6Ncteb7y(JpuJDetKxP, v9B7906vOp5aJr0Nl2V(11868)), "1") ? nhjJdpQGB5() : xF2JEWrS0N());
                    if (Program.TestSystem)
                        ((SupportLib.Services.InstallerService) SupportLib.Services.InstallerService.Instance).ExecutedCommand = InstallerServiceCommand.None;
                }
            }

            if (((AppSettings)F7YUkW6NmiekMlH9G7i()).Uninstall)
            {
                if (e.Page == S8Dybhg9KC)
                {
                    Pl7yr7TaDh.ProductSelectChanged = new DotNet4Replacement.Action(eQyJ3ASBuJ);
                    Pl7yr7TaDh.RefreshList();
                    UWI6gd0LUD0x0eNm40U(XCuJLmDRB5);
                    XCuJLmDRB5.AddRange(Pl7yr7TaDh.ProductsSelected);
                }
                if (e.PrevPage == S8Dybhg9KC && wpgSgZ0aoa0XLGiJGg4(e) == Direction.Forward)
                    e.Page = ResetUninstallDetails();
                if (e.PrevPage == g9yyTcZFBi)
                    t9tcFM0pdiJdlit8UAf(e, wpgSgZ0aoa0XLGiJGg4(e) == Direction.Forward ? PrepareMainInstruction() : S8Dybhg9KC);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasRequirements()
        {
            List<ProductRequirement> r = new List<ProductRequirement>();

            foreach (IProductInstallInstruction instruction in Pl7yr7TaDh.ProductsSelected)
                r.AddRange(instruction.GetRequirements());

            return r.Count > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasProductsWithRequirements()
        {
            return AZAuUV0T40ZoRkUHQEy(Pl7yr7TaDh.ProductsSelected.FindAll(instr => instr.Requirements.Count > 0)) > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage ResetUninstallDetails()
        {
            NYYByK0QobMgmlLpTBI(y9Qy8FVTkt, false);
            y9Qy8FVTkt.AppData = false;
            return g9yyTcZFBi;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage PrepareMainInstruction()
        {
            JpuJDetKxP = Pl7yr7TaDh.ProductsSelected[0];
            JpuJDetKxP.UninstallIsDeleteFromProgramFiles = y9Qy8FVTkt.ProgramFiles;
            JpuJDetKxP.UninstallIsDeleteFromAppData = Bo1C3B0kXUy2djmN5u0(y9Qy8FVTkt);
            return GetPageForProductType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage GetPageForProductType()
        {
            AbortPending = false;
            if (chrFNH6P7wPA170t3a5(F7YUkW6NmiekMlH9G7i()))
            {
                Logger.Write(string.Format(@"Uninstalling product {0}", ((ProductDescription)RKLpVx6QCirdC8AsarT(JpuJDetKxP)).Name));
                return FvtJKNalCC();
            }
            zfu3wH6V3RZnuVPAbSE(@"Uninstalling product " + sYhypx6ejoi2AksbaXr(RKLpVx6QCirdC8AsarT(JpuJDetKxP)));
            switch (e5YnGr0thYD27hKsqgL(RKLpVx6QCirdC8AsarT(JpuJDetKxP)))
            {
                case ProductTypeEnum.Component:
                    return ShowComponentSupportPage();
                default:
                    return FvtJKNalCC();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private WizardPage ShowComponentSupportPage()
        {
            zfu3wH6V3RZnuVPAbSE(@"Showing component installation page...");
            if (nGSyLI6bLxq9rLAkBdW(JpuJDetKxP.GetCustomParam(@"RunOnDefault"), "1"))
                zfu3wH6V3RZnuVPAbSE(v9B7906vOp5aJr0Nl2V(12152));
            PKiy5QupjQ.Init(JpuJDetKxP, nGSyLI6bLxq9rLAkBdW(JpuJDetKxP.GetCustomParam(@"RunOnDefault"), "1"));
            PKiy5QupjQ.OtherInstalledProducts = DCHJIYoZn6;
            ((WizardPage)CyuywdUBOs).AllowBack = false;
            o6ta1dAriGNdo8wshWB(CyuywdUBOs, false);
            PKiy5QupjQ.HeaderText = (string)PKpPoX65DrSfr6GsJqG(v9B7906vOp5aJr0Nl2V(12206), RKLpVx6QCirdC8AsarT(JpuJDetKxP));
            npp7cQ0l74RxdBtYuMq(PKiy5QupjQ, new DotNet4Replacement.Action(kVZJm0AkEi));
            if (Program.TestSystem)
                stAyyu0eW1oEHuGcckX(new Thread(new ThreadStart(iPRJZIsooM)));
            return CyuywdUBOs;
        }
    }
}

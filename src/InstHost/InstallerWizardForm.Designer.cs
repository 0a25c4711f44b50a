#region INCLUDES
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Instructions;
using System.Xml.Serialization;
using System.IO;

using DevExpress.XtraEditors.Controls;

using SupportLib;
using Microsoft.Win32;

using InstInterface;
#endregion

namespace InstHost
{
	public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, InstInterface.IProductInstallInstructionProcessor
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallerWizardForm));
			this.wizardControl1 = new MyWizardControl();
			this.doneWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
			this.finalReportControl = new InstHost.FinalReportControl();
			this.requirementsWarningWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.potentiallyInstalledProductsControl = new InstHost.RequirementsControl();
			this.welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.supportWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.mainSupportControl1 = new SupportLib.MainSupportControl();
			this.productsWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.productListControl = new ProductListControl();
			this.choosePathWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.choosePathControl = new ChoosePathControl();
			this.installWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.filesOperationsControl1 = new FilesOperationsControl();
			this.shortcutsWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.shortcutsControl = new ShortcutsControl();
			this.detailsWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.runAfterWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.runAfterControl = new RunAfterControl();
			this.selectSkinWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.selectSkinControl = new SelectSkinControl();
			this.testingWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.testInstalledSoftwareControl = new TestInstalledSoftwareControl();
			this.uninstallWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.uninstalDetailsControl = new UninstalDetailsControl();
			this.termsWizardPage = new DevExpress.XtraWizard.WizardPage();
			this.termsOfServicesControl1 = new TermsOfServicesControl();
			this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
			((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
			this.wizardControl1.SuspendLayout();
			this.doneWizardPage.SuspendLayout();
			this.requirementsWarningWizardPage.SuspendLayout();
			this.welcomeWizardPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.supportWizardPage.SuspendLayout();
			this.productsWizardPage.SuspendLayout();
			this.choosePathWizardPage.SuspendLayout();
			this.installWizardPage.SuspendLayout();
			this.shortcutsWizardPage.SuspendLayout();
			this.runAfterWizardPage.SuspendLayout();
			this.selectSkinWizardPage.SuspendLayout();
			this.testingWizardPage.SuspendLayout();
			this.uninstallWizardPage.SuspendLayout();
			this.termsWizardPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardControl1
			// 
			this.wizardControl1.AnimationInterval = 500;
			this.wizardControl1.CancelText = "Cancel";
			this.wizardControl1.Controls.Add(this.doneWizardPage);
			this.wizardControl1.Controls.Add(this.requirementsWarningWizardPage);
			this.wizardControl1.Controls.Add(this.welcomeWizardPage1);
			this.wizardControl1.Controls.Add(this.supportWizardPage);
			this.wizardControl1.Controls.Add(this.productsWizardPage);
			this.wizardControl1.Controls.Add(this.choosePathWizardPage);
			this.wizardControl1.Controls.Add(this.installWizardPage);
			this.wizardControl1.Controls.Add(this.shortcutsWizardPage);
			this.wizardControl1.Controls.Add(this.detailsWizardPage);
			this.wizardControl1.Controls.Add(this.runAfterWizardPage);
			this.wizardControl1.Controls.Add(this.selectSkinWizardPage);
			this.wizardControl1.Controls.Add(this.testingWizardPage);
			this.wizardControl1.Controls.Add(this.uninstallWizardPage);
			this.wizardControl1.Controls.Add(this.termsWizardPage);
			this.wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardControl1.FinishText = "Finish";
			this.wizardControl1.Location = new System.Drawing.Point(0, 0);
			this.wizardControl1.Name = "wizardControl1";
			this.wizardControl1.NextText = "Next >";
			this.wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomeWizardPage1,
            this.productsWizardPage,
            this.termsWizardPage,
            this.uninstallWizardPage,
            this.requirementsWarningWizardPage,
            this.choosePathWizardPage,
            this.supportWizardPage,
            this.installWizardPage,
            this.detailsWizardPage,
            this.shortcutsWizardPage,
            this.selectSkinWizardPage,
            this.runAfterWizardPage,
            this.testingWizardPage,
            this.doneWizardPage
            });
			this.wizardControl1.PreviousText = "< Back";
			this.wizardControl1.Size = new System.Drawing.Size(594, 402);
			this.wizardControl1.Text = "";
			this.wizardControl1.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
			//
			//	doneWizardPage
			//
			this.doneWizardPage.Controls.Add(this.finalReportControl);
			this.doneWizardPage.Name = "doneWizardPage";
			this.doneWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.doneWizardPage.Size = new System.Drawing.Size(534, 240);
			this.doneWizardPage.Text = "Setup Done";
			// 
			// finalReportControl
			// 
			this.finalReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.finalReportControl.Location = new System.Drawing.Point(10, 0);
			this.finalReportControl.Name = "finalReportControl";
			this.finalReportControl.ProductsInstalled = null;
			this.finalReportControl.ProductsLoaded = null;
			this.finalReportControl.ProductsRemoved = null;
			this.finalReportControl.ProductsSelected = null;
			this.finalReportControl.ProductsUpdated = null;
			this.finalReportControl.Size = new System.Drawing.Size(514, 240);
			this.finalReportControl.TabIndex = 1;
			//  
			//  requirementsWarningWizardPage (product already installed)
			//
			this.requirementsWarningWizardPage.Controls.Add(this.potentiallyInstalledProductsControl);
			this.requirementsWarningWizardPage.Name = "requirementsWarningWizardPage";
			this.requirementsWarningWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.requirementsWarningWizardPage.Size = new System.Drawing.Size(534, 240);
			this.requirementsWarningWizardPage.Text = "You already have Desktop Length product(s) installed";
			// 
			// potentiallyInstalledProductsControl
			// 
			this.potentiallyInstalledProductsControl.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.potentiallyInstalledProductsControl.Appearance.Options.UseForeColor = true;
			this.potentiallyInstalledProductsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.potentiallyInstalledProductsControl.Location = new System.Drawing.Point(10, 0);
			this.potentiallyInstalledProductsControl.Name = "potentiallyInstalledProductsControl";
			this.potentiallyInstalledProductsControl.ShowHeader = false;
			this.potentiallyInstalledProductsControl.Size = new System.Drawing.Size(514, 240);
			this.potentiallyInstalledProductsControl.Soft = null;
			this.potentiallyInstalledProductsControl.TabIndex = 0;
			// 
			// welcomeWizardPage1
			// 
			this.welcomeWizardPage1.AllowBack = false;
			this.welcomeWizardPage1.Controls.Add(this.panelControl1);
			this.welcomeWizardPage1.IntroductionText = "";
			this.welcomeWizardPage1.Name = "welcomeWizardPage1";
			this.welcomeWizardPage1.Size = new System.Drawing.Size(534, 240);
			this.welcomeWizardPage1.Text = "Welcome to Setup";
			//
			// panelControl1
			//
			this.panelControl1.Appearance.BackColor = System.Drawing.Color.White;
			this.panelControl1.Appearance.BackColor2 = System.Drawing.Color.White;
			this.panelControl1.Appearance.ForeColor = System.Drawing.Color.Black;
			this.panelControl1.Appearance.Options.UseBackColor = true;
			this.panelControl1.Appearance.Options.UseForeColor = true;
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl1.ContentImage = global::InstHost.Properties.Resources.WelcomeImage;
			this.panelControl1.ContentImageAlignment = System.Drawing.ContentAlignment.BottomRight;
			this.panelControl1.Controls.Add(this.tableLayoutPanel1);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Padding = new System.Windows.Forms.Padding(10, 60, 250, 10);
			this.panelControl1.Size = new System.Drawing.Size(521, 240);
			this.panelControl1.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Controls.Add(this.labelControl1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelControl2, 0, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 65);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 67F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(250, 147);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControl1.Appearance.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelControl1.Location = new System.Drawing.Point(3, 3);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(244, 48);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "This wizard will install the selected products on your computer.";
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControl2.Appearance.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelControl2.Location = new System.Drawing.Point(3, 70);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(221, 32);
			this.labelControl2.TabIndex = 1;
			this.labelControl2.Text = "Click Next to continue.";
			//
			// supportWizardPage
			//
			this.supportWizardPage.Controls.Add(this.mainSupportControl1);
			this.supportWizardPage.Name = "supportWizardPage";
			this.supportWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.supportWizardPage.Size = new System.Drawing.Size(534, 240);
			this.supportWizardPage.Text = "Support";
			//
			// mainSupportControl1
			//
			this.mainSupportControl1.Appearance.BackColor = System.Drawing.Color.White;
			this.mainSupportControl1.Appearance.Options.UseBackColor = true;
			this.mainSupportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSupportControl1.HeaderText = "Setup";
			this.mainSupportControl1.CurrentProduct = null;
			this.mainSupportControl1.Location = new System.Drawing.Point(10, 0);
			this.mainSupportControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.mainSupportControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.mainSupportControl1.Name = "mainSupportControl1";
			this.mainSupportControl1.Size = new System.Drawing.Size(514, 240);
			this.mainSupportControl1.TabIndex = 0;
			//
			// productsWizardPage
			//
			this.productsWizardPage.Controls.Add(this.productListControl);
			this.productsWizardPage.Name = "productsWizardPage";
			this.productsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.productsWizardPage.Size = new System.Drawing.Size(534, 240);
			this.productsWizardPage.Text = "Products";
			//
			// productListControl
			//
			this.productListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.productListControl.Location = new System.Drawing.Point(10, 0);
			this.productListControl.Name = "productListControl";
			this.productListControl.OtherProducts = null;
			this.productListControl.ProductsUpdated = null;
			this.productListControl.Size = new System.Drawing.Size(514, 240);
			this.productListControl.TabIndex = 0;
			//
			// choosePathWizardPage
			//
			this.choosePathWizardPage.Controls.Add(this.choosePathControl);
			this.choosePathWizardPage.Name = "choosePathWizardPage";
			this.choosePathWizardPage.Size = new System.Drawing.Size(534, 240);
			this.choosePathWizardPage.Text = "Choose Path";
			//
			// choosePathControl
			//
			this.choosePathControl.Appearance.BackColor = System.Drawing.Color.White;
			this.choosePathControl.Appearance.Options.UseBackColor = true;
			this.choosePathControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.choosePathControl.Location = new System.Drawing.Point(0, 0);
			this.choosePathControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.choosePathControl.LookAndFeel.UseDefaultLookAndFeel = false;
			this.choosePathControl.Name = "choosePathControl";
			this.choosePathControl.Size = new System.Drawing.Size(534, 240);
			this.choosePathControl.TabIndex = 0;
			// 
			// installWizardPage
			// 
			this.installWizardPage.Controls.Add(this.filesOperationsControl1);
			this.installWizardPage.Name = "installWizardPage";
			this.installWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.installWizardPage.Size = new System.Drawing.Size(534, 240);
			this.installWizardPage.Text = "Installation in progress";
			// 
			// filesOperationsControl1
			// 
			this.filesOperationsControl1.Appearance.BackColor = System.Drawing.Color.White;
			this.filesOperationsControl1.Appearance.Options.UseBackColor = true;
			this.filesOperationsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filesOperationsControl1.HeaderText = "Installation";
			this.filesOperationsControl1.Location = new System.Drawing.Point(10, 0);
			this.filesOperationsControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.filesOperationsControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.filesOperationsControl1.Name = "filesOperationsControl1";
			this.filesOperationsControl1.MainCaption = "Установка";
			this.filesOperationsControl1.Progress = 0;
			this.filesOperationsControl1.Size = new System.Drawing.Size(514, 240);
			this.filesOperationsControl1.TabIndex = 0;
			//  
			//  shortcutsWizardPage
			//
			this.shortcutsWizardPage.Controls.Add(this.shortcutsControl);
			this.shortcutsWizardPage.Name = "shortcutsWizardPage";
			this.shortcutsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.shortcutsWizardPage.Size = new System.Drawing.Size(534, 240);
			this.shortcutsWizardPage.Text = "Shortcuts";
			//  
			//  shortcutsControl
			//
			this.shortcutsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.shortcutsControl.HeaderText = "Setup";
			this.shortcutsControl.InstalledProduct = null;
			this.shortcutsControl.Location = new System.Drawing.Point(10, 0);
			this.shortcutsControl.Name = "shortcutsControl";
			this.shortcutsControl.Size = new System.Drawing.Size(514, 240);
			this.shortcutsControl.TabIndex = 0;
			// 
			// detailsWizardPage
			// 
			this.detailsWizardPage.Name = "detailsWizardPage";
			this.detailsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.detailsWizardPage.Size = new System.Drawing.Size(534, 240);
			this.detailsWizardPage.Text = "Details";
			// 
			// runAfterWizardPage
			// 
			this.runAfterWizardPage.Controls.Add(this.runAfterControl);
			this.runAfterWizardPage.Name = "runAfterWizardPage";
			this.runAfterWizardPage.Size = new System.Drawing.Size(534, 240);
			this.runAfterWizardPage.Text = "Run After Setup";
			// 
			// runAfterControl
			// 
			this.runAfterControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.runAfterControl.InstalledProduct = null;
			this.runAfterControl.Location = new System.Drawing.Point(0, 0);
			this.runAfterControl.Name = "runAfterControl";
			this.runAfterControl.Size = new System.Drawing.Size(534, 240);
			this.runAfterControl.TabIndex = 0;
			// 
			//  selectSkinWizardPage
			// 
			this.selectSkinWizardPage.Controls.Add(this.selectSkinControl);
			this.selectSkinWizardPage.Name = "selectSkinWizardPage";
			this.selectSkinWizardPage.Size = new System.Drawing.Size(534, 240);
			this.selectSkinWizardPage.Text = "Select Skin";
			this.selectSkinWizardPage.Visible = false;
			// 
			//  selectSkinControl
			// 
			this.selectSkinControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.selectSkinControl.Location = new System.Drawing.Point(0, 0);
			this.selectSkinControl.Name = "selectSkinControl";
			this.selectSkinControl.Padding = new System.Windows.Forms.Padding(10);
			this.selectSkinControl.Size = new System.Drawing.Size(534, 240);
			this.selectSkinControl.TabIndex = 0;
			//
			// testingWizardPage
			//
			this.testingWizardPage.Controls.Add(this.testInstalledSoftwareControl);
			this.testingWizardPage.Name = "testingWizardPage";
			this.testingWizardPage.Size = new System.Drawing.Size(534, 240);
			this.testingWizardPage.Text = "Testing Installation";
			//
			// testInstalledSoftwareControl
			//
			this.testInstalledSoftwareControl.Appearance.BackColor = System.Drawing.Color.White;
			this.testInstalledSoftwareControl.Appearance.Options.UseBackColor = true;
			this.testInstalledSoftwareControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.testInstalledSoftwareControl.HeaderText = "Testing";
			this.testInstalledSoftwareControl.IsTestEnabled = true;
			this.testInstalledSoftwareControl.Location = new System.Drawing.Point(0, 0);
			this.testInstalledSoftwareControl.Name = "testInstalledSoftwareControl";
			this.testInstalledSoftwareControl.MainCaption = "Проверка установки";
			this.testInstalledSoftwareControl.Progress = 50;
			this.testInstalledSoftwareControl.Size = new System.Drawing.Size(534, 240);
			this.testInstalledSoftwareControl.TabIndex = 0;
			// 
			// uninstallWizardPage
			// 
			this.uninstallWizardPage.Controls.Add(this.uninstalDetailsControl);
			this.uninstallWizardPage.Name = "uninstallWizardPage";
			this.uninstallWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.uninstallWizardPage.Size = new System.Drawing.Size(534, 240);
			this.uninstallWizardPage.Text = "Uninstall";
			// 
			// uninstalDetailsControl
			// 
			this.uninstalDetailsControl.AutoScroll = false;
			this.uninstalDetailsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uninstalDetailsControl.Location = new System.Drawing.Point(10, 0);
			this.uninstalDetailsControl.Name = "uninstalDetailsControl";
			this.uninstalDetailsControl.ShowHeader = false;
			this.uninstalDetailsControl.Size = new System.Drawing.Size(514, 240);
			this.uninstalDetailsControl.TabIndex = 19;
			// 
			// termsWizardPage
			// 
			this.termsWizardPage.Controls.Add(this.termsOfServicesControl1);
			this.termsWizardPage.Name = "termsWizardPage";
			this.termsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.termsWizardPage.Size = new System.Drawing.Size(534, 240);
			this.termsWizardPage.Text = "Terms Of Services";
			// 
			// termsOfServicesControl1
			// 
			this.termsOfServicesControl1.Appearance.BackColor = System.Drawing.Color.White;
			this.termsOfServicesControl1.Appearance.Options.UseBackColor = true;
			this.termsOfServicesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.termsOfServicesControl1.Location = new System.Drawing.Point(10, 0);
			this.termsOfServicesControl1.Name = "termsOfServicesControl1";
			this.termsOfServicesControl1.Size = new System.Drawing.Size(514, 240);
			this.termsOfServicesControl1.TabIndex = 0;
			// 
			// defaultLookAndFeel1
			// 
			this.defaultLookAndFeel1.LookAndFeel.SkinName = "Office 2010 Blue";
			// 
			// InstallerWizardForm
			// 
			this.Appearance.BackColor = System.Drawing.Color.White;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(594, 402);
			this.Controls.Add(this.wizardControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "InstallerWizardForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Acme Widget 2011 Update Setup";
			this.Load += new System.EventHandler(this.InstallerWizardForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
			this.wizardControl1.ResumeLayout(false);
			this.doneWizardPage.ResumeLayout(false);
			this.requirementsWarningWizardPage.ResumeLayout(false);
			this.welcomeWizardPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.supportWizardPage.ResumeLayout(false);
			this.productsWizardPage.ResumeLayout(false);
			this.choosePathWizardPage.ResumeLayout(false);
			this.installWizardPage.ResumeLayout(false);
			this.shortcutsWizardPage.ResumeLayout(false);
			this.runAfterWizardPage.ResumeLayout(false);
			this.selectSkinWizardPage.ResumeLayout(false);
			this.testingWizardPage.ResumeLayout(false);
			this.uninstallWizardPage.ResumeLayout(false);
			this.termsWizardPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}

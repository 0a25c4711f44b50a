/*
 * Shows a list of SaleHardwareAccessibility items and hands the chosen one to the
 * AccessibilitySelected callback. The list box is bound to one list that is filled in place. A
 * choice comes from a user click or from commands raised by the static InstallerService.OnCommand
 * event. Selecting always picks the lowest Cost, and accepting passes on the current selection.
 * Command handling marshals onto the control's thread with Invoke, so it needs a created handle
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using SupportLib.Services;

using InstInterface;

namespace SupportLib
{
    public class SelectSaleControl : XtraUserControl
    {
        /// <summary>
        /// This one instance stays bound as the list box DataSource, so updates change its contents
        /// instead of replacing it.
        /// </summary>
        readonly List<SaleHardwareAccessibility> _accessibilities;

        IContainer components;
        ListBoxControl listBox;
        TableLayoutPanel tableLayoutPanel;
        SimpleButton btnSelect;
        SimpleButton btnAccept;

        public List<SaleHardwareAccessibility> Accessibilities
        {
            get { return _accessibilities; }
            set
            {
                // A null assignment is ignored and the current items are kept.
                if (value == null)
                    return;
                _accessibilities.Clear();
                _accessibilities.AddRange(value);
                UpdateList();
            }
        }

        Action<SaleHardwareAccessibility> _accessibilitySelected;

        public Action<SaleHardwareAccessibility> AccessibilitySelected
        {
            get { return _accessibilitySelected; }
            set { _accessibilitySelected = value; }
        }

        SaleHardwareAccessibility _selectedAccessibility;

        public SaleHardwareAccessibility SelectedAccessibility
        {
            get { return _selectedAccessibility; }
            // Set only by the SelectedValueChanged handler, so it keeps the last non-null item
            // when the selection clears.
            private set { _selectedAccessibility = value; }
        }

        public SelectSaleControl()
        {
            InitializeComponent();

            _accessibilities = new List<SaleHardwareAccessibility>();

            listBox.DataSource = _accessibilities;

            listBox.SelectedValueChanged += delegate
            {
                if (listBox.SelectedItem == null)
                    return;
                SelectedAccessibility = (SaleHardwareAccessibility)listBox.SelectedItem;
                btnAccept.Enabled = listBox.SelectedItem != null;
            };

            InstallerService.OnCommand += TriggerService;
            // Unsubscribing on Disposed stops the static event from calling into a disposed
            // control.
            Disposed += (sender, e) => InstallerService.OnCommand -= TriggerService;
        }

        void TriggerService(object sender, ServiceCommandArgs serviceArgs)
        {
            if (serviceArgs.Command == InstallerServiceCommand.SelectLicenceAutomaticaly)
            {
                try
                {
                    // Invoke needs a window handle, so this polls every 50 ms until one exists,
                    // giving up once a licence has already been received.
                    while (!IsHandleCreated)
                    {
                        if (InstallerService.Instance.LicenseReceived)
                        {
                            InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                            return;
                        }
                        Thread.Sleep(50);
                    }
                    Invoke(new MethodInvoker(SelectCheapLicence));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception ex)
                {
                    Logger.WriteE(string.Format(Language.SelectfOperationTimeout, ex));
                }
            }

            if (serviceArgs.Command == InstallerServiceCommand.SelectLicenceComplete)
            {
                try
                {
                    // Unlike the automatic selection, this command does not wait for a handle and
                    // is dropped at once.
                    if (!IsHandleCreated)
                    {
                        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                        return;
                    }
                    Invoke(new MethodInvoker(AcceptSelection));
                }
                catch (Exception ex)
                {
                    Logger.WriteE(string.Format("Accepting the selected licence failed: {0}", ex));
                }
            }
        }

        public void UpdateList()
        {
            listBox.Refresh();
            // Accept is enabled only while an item is selected.
            btnAccept.Enabled = listBox.SelectedItem != null;
        }

        void BtnSelectClick(object sender, EventArgs e)
        {
            SelectCheapLicence();
            // The message is shown even when the list was empty and nothing got selected.
            XtraMessageBox.Show(Language.SelectYouAlreadySelectedLicense, MainSupportControl.ControlName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void SelectCheapLicence()
        {
            List<SaleHardwareAccessibility> calculatedAccessibilityPrices = null;

            if (_accessibilities.Count == 0)
                return;

            // Sorting a copy leaves the bound list and its display order unchanged.
            calculatedAccessibilityPrices = new List<SaleHardwareAccessibility>(_accessibilities);

            calculatedAccessibilityPrices.Sort((item1, item2) => item1.Cost - item2.Cost);

            // For example, costs 30, 10 and 20 sort to 10, 20, 30, and the cost-10 item is
            // selected. That change goes through the SelectedValueChanged handler, which sets
            // SelectedAccessibility.
            listBox.SelectedItem = calculatedAccessibilityPrices[0];
        }

        void BtnAcceptClick(object sender, EventArgs e)
        {
            // Nothing happens without a callback. Otherwise it receives SelectedAccessibility,
            // which is null if nothing has been selected yet.
            if (AccessibilitySelected != null)
                AccessibilitySelected.Invoke(SelectedAccessibility);
        }

        void AcceptSelection()
        {
            // This wrapper gives the click handler the parameterless shape that MethodInvoker
            // needs.
            BtnAcceptClick(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a three-row layout: fixed 35-pixel rows for Select at the top and Accept at the
        /// bottom, with the list filling the middle.
        /// </summary>
        void InitializeComponent()
        {
            listBox = new ListBoxControl();
            tableLayoutPanel = new TableLayoutPanel();
            btnSelect = new SimpleButton();
            btnAccept = new SimpleButton();
            ((ISupportInitialize)listBox).BeginInit();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();

            listBox.Dock = DockStyle.Fill;
            listBox.Location = new Point(3, 38);
            listBox.Name = "listBox";
            listBox.Size = new Size(477, 178);
            listBox.TabIndex = 0;

            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel.Controls.Add(listBox, 0, 1);
            tableLayoutPanel.Controls.Add(btnSelect, 0, 0);
            tableLayoutPanel.Controls.Add(btnAccept, 0, 2);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 3;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35f));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35f));
            tableLayoutPanel.Size = new Size(483, 254);
            tableLayoutPanel.TabIndex = 1;

            btnSelect.Location = new Point(0, 5);
            btnSelect.Margin = new Padding(0, 5, 0, 0);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new Size(161, 23);
            btnSelect.TabIndex = 2;
            btnSelect.Text = "Select";
            btnSelect.Click += BtnSelectClick;

            btnAccept.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAccept.Location = new Point(408, 224);
            btnAccept.Margin = new Padding(0, 5, 0, 0);
            btnAccept.Name = "btnAccept";
            btnAccept.Size = new Size(75, 23);
            btnAccept.TabIndex = 3;
            btnAccept.Text = "Accept";
            btnAccept.Click += BtnAcceptClick;

            Appearance.BackColor = Color.White;
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            LookAndFeel.Style = LookAndFeelStyle.Flat;
            LookAndFeel.UseDefaultLookAndFeel = false;
            Name = "SelectSaleControl";
            Size = new Size(483, 254);
            ((ISupportInitialize)listBox).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

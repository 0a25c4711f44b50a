/*
 * Shows the product's run-after process, if there is one, as a checkable list entry and reports
 * the path of the checked entry. The control subscribes to the installer service's command event
 * when it is created and unsubscribes when it is disposed. A NotAllowToRun command clears every
 * check and then resets the service's executed command. InstalledProduct must be set before
 * InitRunAfterInstructionsList runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime;

using DevExpress.XtraEditors.Controls;

using SupportLib.Services;
using InstInterface;
using InstHostLib;

namespace InstHost
{
    public class RunAfterControl : DevExpress.XtraEditors.XtraUserControl
    {
        private IProductInstallInstruction _installedProduct;
        private IContainer components;
        private DevExpress.XtraEditors.CheckedListBoxControl _runAfterList;

        public RunAfterControl()
        {
            InitializeComponent();

            InstallerService.OnCommand += _onCommandReceived;
            // The subscription is on a static event, so removing it on Disposed stops the service
            // from calling back into a disposed control.
            Disposed += (sender, e) => InstallerService.OnCommand -= _onCommandReceived;
        }

        public IProductInstallInstruction InstalledProduct
        {
            get { return _installedProduct; }
            set { _installedProduct = value; }
        }

        private void _onCommandReceived(object sender, ServiceCommandArgs e)
        {
            if (e.Command == InstallerServiceCommand.NotAllowToRun)
            {
                try
                {
                    // Invoke runs the unchecking on the control's thread and blocks until it
                    // finishes, so ExecutedCommand is reset only afterwards. If Invoke throws, the
                    // failure is logged and the command stays set.
                    this.Invoke(new MethodInvoker(_stopCheckingUnchecking));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception ex)
                {
                    Logger.WriteE(String.Format(Resources.Messages.COMMAND_FAILED, ex));
                }
            }
        }

        /// <summary>
        /// show list
        /// </summary>
        public void InitRunAfterInstructionsList()
        {
            _runAfterList.Items.Clear();

            // The descriptor is stored as the item's value, so RunAfterProcessPath can cast it
            // back and read Path.
            RunAfterProcessDesc r = (RunAfterProcessDesc)InstalledProduct.GetRunAfterProcess();
            if (r != null)
            {
                _runAfterList.Items.Add(r, r.Name, r.Checked ? CheckState.Checked : CheckState.Unchecked, true);
            }
        }

        /// <summary>
        /// the run after page shows no shortcuts or parameters text: nothing to update
        /// </summary>
        public void UpdateShortcutsAndParamsInfo()
        {
        }

        public string RunAfterProcessPath() 
        {
            // With nothing checked, no process is run and null is returned.
            if (_runAfterList.CheckedItems.Count == 0)
                return null;

            try
            {
                DevExpress.XtraEditors.Controls.CheckedListBoxItem last = null;
                // Only the last checked item is kept; the list holds one item at most.
                foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in _runAfterList.CheckedItems)
                {
                    last = item;
                }
                return ((RunAfterProcessDesc)last.Value).Path;
            }
            catch { }
            return null;
        }
        
        /// <summary>
        /// dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this._runAfterList = new DevExpress.XtraEditors.CheckedListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this._runAfterList)).BeginInit();
            this.SuspendLayout();
            // 
            // _runAfterList
            // 
            this._runAfterList.Appearance.Font = new System.Drawing.Font(Resources.Messages.FONT_MAIN, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._runAfterList.Appearance.Options.UseFont = true;
            this._runAfterList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this._runAfterList.CheckOnClick = true;
            this._runAfterList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._runAfterList.HotTrackItems = true;
            this._runAfterList.HotTrackSelectMode = DevExpress.XtraEditors.HotTrackSelectMode.SelectItemOnHotTrackEx;
            this._runAfterList.ItemHeight = 24;
            this._runAfterList.Location = new System.Drawing.Point(0, 0);
            this._runAfterList.Name = "_runAfterList";
            this._runAfterList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this._runAfterList.Size = new System.Drawing.Size(476, 243);
            this._runAfterList.TabIndex = 3;
            // 
            // RunAfterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._runAfterList);
            this.Name = "RunAfterControl";
            this.Size = new System.Drawing.Size(476, 243);
            ((System.ComponentModel.ISupportInitialize)(this._runAfterList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private void _stopCheckingUnchecking()
        {
            // Every item is unchecked, whatever its current state.
            for (int i = 0; i < _runAfterList.Items.Count; i++)
            {
                _runAfterList.Items[i].CheckState = CheckState.Unchecked;
            }
        }
    }
}

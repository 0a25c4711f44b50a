/*
 * Hosts a WinForms panel that first asks the user to test or skip, then runs a list of install or
 * uninstall instructions on a background thread while showing progress. IsShowQuestion switches
 * which group of controls is visible. Initialize checks its input, picks a product to describe,
 * and starts a worker that calls each instruction in turn. The worker reaches the UI thread
 * through ReportText and Finish, which use Invoke, and Finish stores State before it runs the
 * callback and raises TestFinished. A skip command from the installer service follows the same
 * path as the Skip button.
 */
namespace InstHost
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Threading;
	using InstInterface;
	using SupportLib.Services;
	using System.Windows.Forms;
	using DevExpress.Utils;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using System.ComponentModel;
	public class TestInstalledSoftwareControl: DevExpress.XtraEditors.XtraUserControl
	{
		private bool isShowQuestion;

		private string mainCaption;

		private bool initialized;

		private string packageName;

		private string logFileName;

		private ProductTypeEnum productType;

		/// <summary>
		/// Set by Initialize before the worker starts and signalled once the instruction loop ends,
		/// before the result is delivered, so a waiter is released before the callback runs.
		/// </summary>
		public ManualResetEvent mrThread;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;

		private LabelControl labelControlHeader;

		private ProgressBarControl progressControl;

		private LabelControl logLabel;

		private TableLayoutPanel tableLayoutPanelBottom;

		private LabelControl labelInfo;

		private DevExpress.XtraEditors.SimpleButton testButton;

		private DevExpress.XtraEditors.SimpleButton skipButton;

		public bool IsShowQuestion
		{
			get
			{
				return this.isShowQuestion;
			}
			set
			{
				// Question mode shows the info text and buttons, and progress mode shows the
				// header, log line and bar. The two groups are never visible together.
				this.isShowQuestion = value;
				this.labelInfo.Visible = this.isShowQuestion;
				this.tableLayoutPanelBottom.Visible = this.isShowQuestion;
				this.labelControlHeader.Visible = !this.isShowQuestion;
				this.logLabel.Visible = !this.isShowQuestion;
				this.progressControl.Visible = !this.isShowQuestion;
			}
		}

		public string HeaderText
		{
			get
			{
				return this.labelControlHeader.Text;
			}
			set
			{
				this.labelControlHeader.Text = value;
			}
		}

		public string OperationText
		{
			get
			{
				return this.logLabel.Text;
			}
			set
			{
				this.logLabel.Text = value;
			}
		}

		public int Progress
		{
			get
			{
				return this.progressControl.Position;
			}
			set
			{
				// Out-of-range values are dropped without error: setting 150 leaves the bar where
				// it was.
				if (value >= 0 && value <= 100)
				{
					this.progressControl.Position = value;
				}
			}
		}

		public bool IsTestEnabled
		{
			get
			{
				return this.IsShowQuestion;
			}
			set
			{
				this.IsShowQuestion = value;
			}
		}

		public string MainCaption
		{
			get
			{
				return this.mainCaption;
			}
			set
			{
				this.mainCaption = value;
			}
		}

		public bool Initialized
		{
			get
			{
				return this.initialized;
			}
			set
			{
				this.initialized = value;
			}
		}

		public string PackageName
		{
			get
			{
				return this.packageName;
			}
			set
			{
				this.packageName = value;
			}
		}

		public string LogFileName
		{
			get
			{
				return this.logFileName;
			}
			set
			{
				this.logFileName = value;
			}
		}

		public ProductTypeEnum ProductType
		{
			get
			{
				return this.productType;
			}
			set
			{
				this.productType = value;
			}
		}

		public event EventHandler TestButtonClicked;

		public event EventHandler SkipButtonClicked;

		public event EventHandler TestFinished;

		public event EventHandler<UpdateTextEventArgs> UpdateText;

		public TestInstalledSoftwareControl()
		{
			this.InitializeComponent();
			// The control starts in question mode.
			this.IsShowQuestion = true;
			global::SupportLib.Services.InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(this.OnServiceCommand);
			// The handler is removed on dispose so that the static service event no longer reaches
			// a disposed control.
			this.Disposed += (sender, e) => global::SupportLib.Services.InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(this.OnServiceCommand);
		}

		public void SetEnabled(bool enabled)
		{
			this.IsShowQuestion = enabled;
		}

		public void SetText(string text)
		{
			this.OperationText = text;
			if (this.UpdateText != null)
			{
				this.UpdateText(this, new UpdateTextEventArgs(text));
			}
		}

		/// <summary>
		/// Запускает в отдельном потоке установку (или удаление) инструкций и по окончании вызывает callback.
		/// </summary>
		public bool Initialize(IList<IProductInstallInstruction> instructions, IProductInstallInstruction[] images, InstType type, Action<InstallerStateEnum> callback)
		{
			// Empty input is reported synchronously on the calling thread, and no worker is
			// started.
			if (instructions == null || instructions.Count == 0)
			{
				this.Finish(callback, InstallerStateEnum.CantStart);
				return false;
			}

			// The first non-null entry of images names the package, for example the second item
			// when the first is null. If there is none, the first instruction is used.
			IProductInstallInstruction image = images != null ? Array.Find(images, item => item != null) : null;
			if (image == null)
			{
				image = instructions[0];
			}
			this.PackageName = image.ProductDescription.Name;
			this.ProductType = image.ProductType;
			this.LogFileName = Logger.LogFileName;

			// An uninstall only goes ahead if at least one instruction's product is registered as
			// installed.
			if (type == InstType.Uninstall && !instructions.Any(IsInstalled))
			{
				Logger.Write("Nothing to uninstall: " + this.PackageName + " is not installed", Logger.MessageStatus.Warning);
				this.Finish(callback, InstallerStateEnum.CantStart);
				return false;
			}

			// The worker uses its own copy, so later changes to the caller's list do not affect
			// the run.
			List<IProductInstallInstruction> list = new List<IProductInstallInstruction>(instructions);
			ManualResetEvent done = new ManualResetEvent(false);
			this.mrThread = done;
			Thread worker = new Thread(() =>
			{
				InstallerStateEnum state = InstallerStateEnum.InstallationFinishedSuccesfully;
				try
				{
					// The first instruction that throws stops the loop, so later instructions are
					// not run and the result becomes ErrorFinished.
					foreach (IProductInstallInstruction instruction in list)
					{
						this.ProductType = instruction.ProductType;
						this.ReportText(string.Format(type == InstType.Uninstall ? "Удаление {0}..." : "Установка {0}...", instruction.ProductDescription.Name));
						if (type == InstType.Uninstall)
						{
							instruction.Uninstall();
						}
						else
						{
							instruction.Install();
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Write("Installation failed: " + ex, Logger.MessageStatus.Error);
					state = InstallerStateEnum.ErrorFinished;
				}
				done.Set();
				// Finish blocks on Invoke until the callback and TestFinished handlers return.
				// Exceptions from them, or from Invoke itself, are logged here and do not escape
				// the thread.
				try
				{
					this.Finish(callback, state);
				}
				catch (Exception ex)
				{
					Logger.Write("Installation result processing failed: " + ex, Logger.MessageStatus.Error);
				}
			});
			worker.IsBackground = true;
			worker.Start();
			return true;
		}

		/// <summary>
		/// Продукт инструкции зарегистрирован как установленный.
		/// </summary>
		private static bool IsInstalled(IProductInstallInstruction instruction)
		{
			ProductDescription installed;
			List<ProductDescription> others;
			ProductDescription product = instruction.ProductDescription;
			global::SupportLib.Utils.CheckProductRegistration(product.ShortName, product.Checksum, product.Name, product.Version, out installed, out others);
			// A product counts as installed when the registration lookup gives it a non-null
			// install folder.
			return installed.InstallDir != null;
		}

		/// <summary>
		/// Итог последней проверки (Initialize).
		/// </summary>
		public InstallerStateEnum State { get; private set; }

		private void ReportText(string text)
		{
			if (this.InvokeRequired)
			{
				// Invoke is synchronous, so the worker waits until the label is updated and
				// UpdateText handlers have run.
				this.Invoke(new MethodInvoker(() => this.SetText(text)));
				return;
			}
			this.SetText(text);
		}

		private void Finish(Action<InstallerStateEnum> callback, InstallerStateEnum state)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() => this.Finish(callback, state)));
				return;
			}
			// State is stored before the callback runs, so the callback and TestFinished handlers
			// can read the new result.
			this.State = state;
			if (callback != null)
			{
				callback(state);
			}
			if (this.TestFinished != null)
			{
				this.TestFinished(this, EventArgs.Empty);
			}
		}

		private void OnServiceCommand(object sender, ServiceCommandArgs e)
		{
			if (e.Command == InstallerServiceCommand.SkipTest)
			{
				try
				{
					this.Invoke(new MethodInvoker(this.SkipFromService));
					// The service command is cleared only after the skip handler has run; if
					// Invoke throws, the command stays set and the error is logged.
					InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
				}
				catch (Exception ex)
				{
					global::InstInterface.Logger.WriteE(string.Format(GetString(7992), ex));
				}
			}
		}

		private void OnTestButtonClick(object sender, EventArgs e)
		{
			if (this.TestButtonClicked != null)
			{
				// Handlers receive null instead of EventArgs.Empty.
				this.TestButtonClicked(this, null);
			}
		}

		private void OnSkipButtonClick(object sender, EventArgs e)
		{
			if (this.SkipButtonClicked != null)
			{
				this.SkipButtonClicked(this, null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.labelInfo = new LabelControl();
			this.labelControlHeader = new LabelControl();
			this.progressControl = new ProgressBarControl();
			this.logLabel = new LabelControl();
			this.tableLayoutPanelBottom = new TableLayoutPanel();
			this.skipButton = new DevExpress.XtraEditors.SimpleButton();
			this.testButton = new DevExpress.XtraEditors.SimpleButton();
			this.tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)this.progressControl.Properties).BeginInit();
			this.tableLayoutPanelBottom.SuspendLayout();
			base.SuspendLayout();
			this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel.Controls.Add(this.labelInfo, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.labelControlHeader, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.progressControl, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.logLabel, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelBottom, 0, 1);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new Padding(10);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 6;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel.Size = new System.Drawing.Size(534, 240);
			this.tableLayoutPanel.TabIndex = 4;
			this.labelInfo.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.labelInfo.Appearance.Font = new System.Drawing.Font(GetString(868), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.labelInfo.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.labelInfo.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.labelInfo.Location = new System.Drawing.Point(3, 20);
			this.labelInfo.Margin = new Padding(3, 20, 3, 25);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(528, 39);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "Detect existed Python? If you want to select and use existed Python, click Skip button, otherwise click Test button.";
			this.labelControlHeader.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.labelControlHeader.Appearance.Font = new System.Drawing.Font(GetString(868), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.labelControlHeader.Appearance.ForeColor = System.Drawing.Color.Maroon;
			this.labelControlHeader.Appearance.TextOptions.VAlignment = VertAlignment.Top;
			this.labelControlHeader.AutoSizeMode = LabelAutoSizeMode.None;
			this.labelControlHeader.Location = new System.Drawing.Point(3, 122);
			this.labelControlHeader.Name = "labelControlHeader";
			this.labelControlHeader.Size = new System.Drawing.Size(528, 45);
			this.labelControlHeader.TabIndex = 1;
			this.labelControlHeader.Text = "Checking for previously installed software";
			this.progressControl.Dock = DockStyle.Top;
			this.progressControl.Location = new System.Drawing.Point(0, 195);
			this.progressControl.Margin = new Padding(0, 5, 0, 0);
			this.progressControl.Name = "progressControl";
			this.progressControl.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.progressControl.Properties.EditFormat.FormatType = FormatType.Numeric;
			this.progressControl.Properties.LookAndFeel.SkinName = GetString(5854);
			this.progressControl.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			((RepositoryItem)this.progressControl.Properties).NullText = GetString(5868);
			this.progressControl.Properties.ShowTitle = true;
			this.progressControl.Size = new System.Drawing.Size(534, 33);
			this.progressControl.TabIndex = 3;
			this.logLabel.Appearance.Font = new System.Drawing.Font(GetString(868), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.logLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.logLabel.AutoSizeMode = LabelAutoSizeMode.None;
			this.logLabel.Dock = DockStyle.Top;
			this.logLabel.Location = new System.Drawing.Point(3, 173);
			this.logLabel.Name = "Log label";
			this.logLabel.Size = new System.Drawing.Size(528, 14);
			this.logLabel.TabIndex = 2;
			this.logLabel.Text = "Existing python detected";
			this.tableLayoutPanelBottom.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.tableLayoutPanelBottom.ColumnCount = 2;
			this.tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tableLayoutPanelBottom.Controls.Add(this.skipButton, 1, 0);
			this.tableLayoutPanelBottom.Controls.Add(this.testButton, 0, 0);
			this.tableLayoutPanelBottom.Location = new System.Drawing.Point(0, 84);
			this.tableLayoutPanelBottom.Margin = new Padding(0);
			this.tableLayoutPanelBottom.Name = "tableLayoutPanelBottom";
			this.tableLayoutPanelBottom.RowCount = 1;
			this.tableLayoutPanelBottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tableLayoutPanelBottom.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanelBottom.Size = new System.Drawing.Size(534, 35);
			this.tableLayoutPanelBottom.TabIndex = 5;
			this.skipButton.Anchor = AnchorStyles.Left;
			this.skipButton.Appearance.Font = new System.Drawing.Font(GetString(868), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.skipButton.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.skipButton.Appearance.Options.UseFont = true;
			this.skipButton.Appearance.Options.UseForeColor = true;
			this.skipButton.Location = new System.Drawing.Point(277, 5);
			this.skipButton.Margin = new Padding(10, 3, 3, 3);
			this.skipButton.Name = GetString(8630);
			this.skipButton.Size = new System.Drawing.Size(150, 25);
			this.skipButton.TabIndex = 1;
			this.skipButton.Text = "&Skip";
			this.skipButton.Click += new EventHandler(this.OnSkipButtonClick);
			this.testButton.Anchor = AnchorStyles.Right;
			this.testButton.Appearance.Font = new System.Drawing.Font(GetString(868), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.testButton.Appearance.ForeColor = System.Drawing.Color.Green;
			this.testButton.Appearance.Options.UseFont = true;
			this.testButton.Appearance.Options.UseForeColor = true;
			this.testButton.Location = new System.Drawing.Point(107, 5);
			this.testButton.Margin = new Padding(3, 3, 10, 3);
			this.testButton.Name = GetString(8672);
			this.testButton.Size = new System.Drawing.Size(150, 25);
			this.testButton.TabIndex = 0;
			this.testButton.Text = "&Test";
			this.testButton.Click += new EventHandler(this.OnTestButtonClick);
			base.Appearance.BackColor = System.Drawing.Color.White;
			base.Appearance.Options.UseBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel);
			base.Name = GetString(8734);
			base.Size = new System.Drawing.Size(534, 240);
			this.tableLayoutPanel.ResumeLayout(false);
			((ISupportInitialize)this.progressControl.Properties).EndInit();
			this.tableLayoutPanelBottom.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Lets a service command act as a click on the Skip button.
		/// </summary>
		private void SkipFromService()
		{
			this.OnSkipButtonClick(null, null);
		}

		private static string GetString(int id)
		{
			return NumberedStrings.Table.GetString(id);
		}
	}
}

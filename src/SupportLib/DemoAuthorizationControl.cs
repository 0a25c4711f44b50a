/*
 * A WinForms user control, built on DevExpress editors, that collects an e-mail address and, in
 * login mode, a password. It passes control to its host through the ClickAuthorize delegate.
 * IsLoginMode switches between a registration layout (e-mail only, plus a link that fills in a
 * generated login) and a login layout with the password box and recovery links. Setting User fills
 * the boxes and locks them when a login is present; reading User copies the box contents back into
 * the stored object only while the boxes are editable. Commands raised through InstallerService
 * can insert the e-mail or password or press the authorize button, and each one is run on the UI
 * thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SupportLib.Services;
using System.Text.RegularExpressions;
using SupportLib.Properties;
using InstGlobal.UserAuth;
using InstInterface;
using InstResources;
using DevExpress.Utils;

namespace SupportLib
{
    public class DemoAuthorizationControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Starts false, but the IsLoginMode setter is not run at construction, so the initial
        /// visibility of the controls is whatever InitializeComponent sets.
        /// </summary>
        private bool _loginMode = false;
        /// <summary>
        /// Seeds a fresh Random on each skip click, so repeated clicks draw from different
        /// sequences.
        /// </summary>
        private readonly Random _random = new Random();
        private User _author;
        private string _locale;
        /// <summary>
        /// True while the password box holds a stored hash rather than typed text; any change to
        /// the box clears it.
        /// </summary>
        private bool _isPasswordHash;

        /// <summary>
        /// Host callback run after a successful e-mail check and by the skip link; when null,
        /// clicks only validate.
        /// </summary>
        public DotNet4Replacement.Action ClickAuthorize;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel pnAuthorization;
        private System.Windows.Forms.Label lbEmail;
        private DevExpress.XtraEditors.SimpleButton btAuthorize;
        private System.Windows.Forms.LinkLabel lbSkipAuthorization;
        private System.Windows.Forms.LinkLabel lbLogin;
        private DevExpress.XtraEditors.TextEdit tbPassword;
        private System.Windows.Forms.Label lbPassword;
        private DevExpress.XtraEditors.TextEdit tbEmail;
        private System.Windows.Forms.TableLayoutPanel pnEmailCaption;
        private System.Windows.Forms.Label lbEmailRequired;
        private System.Windows.Forms.TableLayoutPanel pnRequiredNote;
        private System.Windows.Forms.Label lbRequiredNote;
        private System.Windows.Forms.Label lbRequiredMark;
        private System.Windows.Forms.TableLayoutPanel pnMain;
        private System.Windows.Forms.TableLayoutPanel pnContent;
        private System.Windows.Forms.LinkLabel lbRegister;
        private System.Windows.Forms.LinkLabel lbForgetPassword;
        private System.Windows.Forms.LinkLabel lbLogOut;

        public User User
        {
            get
            {
                // Only writes back when both boxes are enabled; when AllowToSave has locked them,
                // the stored User is returned unchanged.
                if (IsCredentialsEditable())
                {
                    _author.Login = Login;

                    // IsHash is still true only if the box has not changed since the setter ran,
                    // so the text is a hash and goes into PasswordHash.
                    if (IsHash) _author.PasswordHash = Password;
                    else
                    {
                        _author.Password = Password;
                    }
                }
                return _author;
            }
            set
            {
                _author = value;
                Login = (String) value.VisibleLogin;
                // Password is assigned before IsHash because setting the text raises TextChanged,
                // whose handler clears IsHash.
                Password = (String) (value.IsPasswordHash ? value.PasswordHash : value.Password);
                IsHash = value.IsPasswordHash;
                // With force false, the boxes lock whenever the given user has a non-empty login.
                AllowToSave(false);
            }
        }

        protected string Login
        {
            get { return tbEmail.Text.Trim().ToLower(); }
            set { tbEmail.Text = value; }
        }

        protected string Password
        {
            get { return tbPassword.Text; }
            set { tbPassword.Text = value; }
        }

        public string Locale

        {
            get { return _locale; }
            set { _locale = value; }
        }

        protected bool IsHash
        {
            get { return _isPasswordHash; }
            set { _isPasswordHash = value; }
        }

        public bool IsLoginMode
        {
            get { return _loginMode; }
            set
            {
                // Registration mode also empties both boxes and force-unlocks them, so switching
                // to it discards a filled-in user.
                _loginMode = value;
                if (_loginMode)
                {
                    lbEmailRequired.Visible = false;
                    lbPassword.Visible = true;
                    tbPassword.Visible = true;
                    lbRegister.Visible = true;
                    lbLogin.Visible = false;
                    lbSkipAuthorization.Visible = false;
                    lbForgetPassword.Visible = true;
                    pnRequiredNote.Visible = false;
                }
                else
                {
                    lbEmailRequired.Visible = true;
                    lbPassword.Visible = false;
                    tbPassword.Visible = false;
                    lbRegister.Visible = false;
                    lbLogin.Visible = true;
                    lbSkipAuthorization.Visible = true;
                    lbForgetPassword.Visible = false;
                    pnRequiredNote.Visible = true;
                    tbEmail.Text = "";
                    tbPassword.Text = "";
                    AllowToSave(true);
                }
            }
        }

        public string ProductTypeId { get;set; }

        public DemoAuthorizationControl()
        {
            InitializeComponent();
            tbPassword.TextChanged += tbPassword_TextChanged;
            lbLogin.Click += lbLogin_Click;
            lbRegister.Click += lbRegister_Click;
            btAuthorize.Click += btAuthorize_Click;
            lbForgetPassword.Click += lbForgetPassword_Click;
            lbSkipAuthorization.Click += lbSkipAuthorization_Click;
            lbLogOut.Click += lbLogOut_Click;
            InstallerService.OnCommand += AuthorizeCntrl_OnCommand;
            // Unsubscribes on dispose so the service's event stops calling into the disposed
            // control.
            Disposed += (sender, e) => InstallerService.OnCommand -= AuthorizeCntrl_OnCommand;
        }

        void lbSkipAuthorization_Click(object sender, EventArgs e)
        {
            var random = new Random(_random.Next());
            // The generated address goes into the e-mail box, and ClickAuthorize runs directly,
            // without ValidateEmail.
            string login = "user" + random.Next() + "@demo.example";
            tbEmail.Text = login;
            if (ClickAuthorize != null)
                ClickAuthorize.Invoke();
        }

        void lbForgetPassword_Click(object sender, EventArgs e)
        {
            // Any locale other than ru-ru, in any letter case, falls back to "en".
            string locale = Locale.ToLowerInvariant() == "ru-ru" ? "ru-ru" : "en";
            Process.Start("https://www.vendor-site.example/ts/order/fc/new/?loc=" + locale + "&toInstaller=true");
        }

        void lbRegister_Click(object sender, EventArgs e)
        {
            IsLoginMode = false;
        }

        void lbLogin_Click(object sender, EventArgs e)
        {
            IsLoginMode = true;
        }

        void lbLogOut_Click(object sender, EventArgs e)
        {
            // Clears and force-unlocks the boxes, which hides the change-user link; the current
            // mode is kept.
            tbEmail.Text = "";
            tbPassword.Text = "";
            AllowToSave(true);
        }

        void tbPassword_TextChanged(object sender, EventArgs e)
        {
            // Any change, typed or programmatic, marks the contents as plain text.
            IsHash = false;

        }

        void btAuthorize_Click(object sender, EventArgs e)
        {

            if (!ValidateEmail())
                InfoMessage.Show("Invalid e-mail address. Cyrillic characters and spaces are not allowed.", "", System.Windows.Forms.MessageBoxIcon.Error);
            else
            {
                if (ClickAuthorize!=null)
                    ClickAuthorize.Invoke();
            }
        }

        private bool ValidateEmail()
        {
            // A disabled box holds a login set through User and locked, so it is not checked
            // again.
            if (!tbEmail.Enabled)
                return true;

            var emailRegex = new Regex(@"^[A-Za-z0-9](\+|\-|\.|\w)*@\S+\.(\S+\.|)[A-Za-z0-9]{2,}$");
            return emailRegex.IsMatch(tbEmail.Text);
        }

        private void AllowToSave(bool force = false)
        {
            bool enabled = string.IsNullOrEmpty(Login) | force;
            tbEmail.Enabled = enabled;
            tbPassword.Enabled = enabled;
            lbLogOut.Visible = !enabled;
        }

        private bool IsCredentialsEditable()
        {
            return tbEmail.Enabled && tbPassword.Enabled;
        }

        void AuthorizeCntrl_OnCommand(object sender, ServiceCommandArgs e)
        {
            if (e.Command == InstallerServiceCommand.InsertEmail)
            {
                try
                {
                    if (!IsHandleCreated)
                        return;
                    Invoke(new MethodInvoker(() =>
                    {
                        Login = e.Argument;
                    }));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception exception)
                {

                    InstInterface.Logger.WriteE(String.Format("Failed to insert the e-mail: {0}", exception));
                }
            }

            if (e.Command == InstallerServiceCommand.InsertPassword)
            {
                try
                {
                    if (!IsHandleCreated)
                        return;
                    Invoke(new MethodInvoker(() =>
                    {
                        // Switches to login mode first so the password box is visible. Setting the
                        // password then raises TextChanged, so IsHash ends up false.
                        lbLogin_Click(null, null);
                        Password = (String) e.Argument;
                    }));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception)
                {

                    InstInterface.Logger.WriteE("Failed to insert the password.");
                }
            }

            if (e.Command == InstallerServiceCommand.Authorize)
            {
                try
                {
                    if (!IsHandleCreated)
                        return;
                    Invoke(new MethodInvoker(() =>
                    {
                        // Runs the same validation and callback as a real click.
                        btAuthorize_Click(null, null);
                    }));
                    InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                }
                catch (Exception)
                {

                    InstInterface.Logger.WriteE("Failed to start the authorization.");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnContent centres pnAuthorization horizontally between two 50% columns. In
        /// pnAuthorization, the 50% first and last rows centre rows 1 to 10 vertically: caption,
        /// e-mail, password label, password, button, change user, forgot password, login, skip and
        /// register. pnRequiredNote sits below it in pnMain.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnAuthorization = new System.Windows.Forms.TableLayoutPanel();
            this.pnEmailCaption = new System.Windows.Forms.TableLayoutPanel();
            this.lbEmailRequired = new System.Windows.Forms.Label();
            this.lbEmail = new System.Windows.Forms.Label();
            this.tbPassword = new DevExpress.XtraEditors.TextEdit();
            this.lbLogin = new System.Windows.Forms.LinkLabel();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbSkipAuthorization = new System.Windows.Forms.LinkLabel();
            this.btAuthorize = new DevExpress.XtraEditors.SimpleButton();
            this.tbEmail = new DevExpress.XtraEditors.TextEdit();
            this.lbRegister = new System.Windows.Forms.LinkLabel();
            this.lbForgetPassword = new System.Windows.Forms.LinkLabel();
            this.lbLogOut = new System.Windows.Forms.LinkLabel();
            this.pnRequiredNote = new System.Windows.Forms.TableLayoutPanel();
            this.lbRequiredNote = new System.Windows.Forms.Label();
            this.lbRequiredMark = new System.Windows.Forms.Label();
            this.pnMain = new System.Windows.Forms.TableLayoutPanel();
            this.pnContent = new System.Windows.Forms.TableLayoutPanel();
            this.pnAuthorization.SuspendLayout();
            this.pnEmailCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmail.Properties)).BeginInit();
            this.pnRequiredNote.SuspendLayout();
            this.pnMain.SuspendLayout();
            this.pnContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnAuthorization
            // 
            this.pnAuthorization.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnAuthorization.ColumnCount = 1;
            this.pnAuthorization.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnAuthorization.Controls.Add(this.pnEmailCaption, 0, 1);
            this.pnAuthorization.Controls.Add(this.tbPassword, 0, 4);
            this.pnAuthorization.Controls.Add(this.lbLogin, 0, 8);
            this.pnAuthorization.Controls.Add(this.lbPassword, 0, 3);
            this.pnAuthorization.Controls.Add(this.lbSkipAuthorization, 0, 9);
            this.pnAuthorization.Controls.Add(this.btAuthorize, 0, 5);
            this.pnAuthorization.Controls.Add(this.tbEmail, 0, 2);
            this.pnAuthorization.Controls.Add(this.lbRegister, 0, 10);
            this.pnAuthorization.Controls.Add(this.lbForgetPassword, 0, 7);
            this.pnAuthorization.Controls.Add(this.lbLogOut, 0, 6);
            this.pnAuthorization.Location = new System.Drawing.Point(116, 0);
            this.pnAuthorization.Margin = new System.Windows.Forms.Padding(0);
            this.pnAuthorization.Name = "pnAuthorization";
            this.pnAuthorization.RowCount = 12;
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnAuthorization.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnAuthorization.Size = new System.Drawing.Size(220, 293);
            this.pnAuthorization.TabIndex = 0;
            // 
            // pnEmailCaption
            // 
            this.pnEmailCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnEmailCaption.ColumnCount = 4;
            this.pnEmailCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnEmailCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnEmailCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnEmailCaption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnEmailCaption.Controls.Add(this.lbEmailRequired, 2, 0);
            this.pnEmailCaption.Controls.Add(this.lbEmail, 1, 0);
            this.pnEmailCaption.Location = new System.Drawing.Point(0, 15);
            this.pnEmailCaption.Margin = new System.Windows.Forms.Padding(0);
            this.pnEmailCaption.Name = "pnEmailCaption";
            this.pnEmailCaption.RowCount = 1;
            this.pnEmailCaption.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnEmailCaption.Size = new System.Drawing.Size(220, 21);
            this.pnEmailCaption.TabIndex = 1;
            // 
            // lbEmailRequired
            // 
            this.lbEmailRequired.AutoSize = true;
            this.lbEmailRequired.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbEmailRequired.ForeColor = System.Drawing.Color.Salmon;
            this.lbEmailRequired.Location = new System.Drawing.Point(165, 3);
            this.lbEmailRequired.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lbEmailRequired.Name = "lbEmailRequired";
            this.lbEmailRequired.Size = new System.Drawing.Size(16, 15);
            this.lbEmailRequired.TabIndex = 2;
            this.lbEmailRequired.Text = "*";
            this.lbEmailRequired.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbEmail
            // 
            this.lbEmail.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbEmail.AutoSize = true;
            this.lbEmail.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lbEmail.Location = new System.Drawing.Point(39, 3);
            this.lbEmail.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new System.Drawing.Size(126, 15);
            this.lbEmail.TabIndex = 1;
            this.lbEmail.Text = "E-mail";
            this.lbEmail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPassword.EditValue = "";
            this.tbPassword.Location = new System.Drawing.Point(6, 98);
            this.tbPassword.Margin = new System.Windows.Forms.Padding(6);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbPassword.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tbPassword.Properties.Appearance.Options.UseFont = true;
            this.tbPassword.Properties.Appearance.Options.UseForeColor = true;
            this.tbPassword.Properties.Appearance.Options.UseTextOptions = true;
            this.tbPassword.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tbPassword.Properties.PasswordChar = '●';
            this.tbPassword.Size = new System.Drawing.Size(208, 22);
            this.tbPassword.TabIndex = 3;
            // 
            // lbLogin
            // 
            this.lbLogin.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbLogin.AutoSize = true;
            this.lbLogin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbLogin.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbLogin.Location = new System.Drawing.Point(34, 215);
            this.lbLogin.Margin = new System.Windows.Forms.Padding(3);
            this.lbLogin.Name = "lbLogin";
            this.lbLogin.Size = new System.Drawing.Size(152, 16);
            this.lbLogin.TabIndex = 8;
            this.lbLogin.TabStop = true;
            this.lbLogin.Text = "I already have an account";
            // 
            // lbPassword
            // 
            this.lbPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbPassword.AutoSize = true;
            this.lbPassword.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lbPassword.Location = new System.Drawing.Point(82, 73);
            this.lbPassword.Margin = new System.Windows.Forms.Padding(3);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(56, 16);
            this.lbPassword.TabIndex = 1;
            this.lbPassword.Text = "Password";
            this.lbPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSkipAuthorization
            // 
            this.lbSkipAuthorization.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbSkipAuthorization.AutoSize = true;
            this.lbSkipAuthorization.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbSkipAuthorization.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbSkipAuthorization.Location = new System.Drawing.Point(24, 237);
            this.lbSkipAuthorization.Margin = new System.Windows.Forms.Padding(3);
            this.lbSkipAuthorization.Name = "lbSkipAuthorization";
            this.lbSkipAuthorization.Size = new System.Drawing.Size(171, 16);
            this.lbSkipAuthorization.TabIndex = 7;
            this.lbSkipAuthorization.TabStop = true;
            this.lbSkipAuthorization.Text = "Continue without registration";
            this.lbSkipAuthorization.Visible = false;
            // 
            // btAuthorize
            // 
            this.btAuthorize.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btAuthorize.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btAuthorize.Appearance.Options.UseFont = true;
            this.btAuthorize.Image = Properties.Resources.AuthorizeButton;
            this.btAuthorize.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btAuthorize.Location = new System.Drawing.Point(53, 132);
            this.btAuthorize.Margin = new System.Windows.Forms.Padding(6);
            this.btAuthorize.Name = "btAuthorize";
            this.btAuthorize.Size = new System.Drawing.Size(114, 30);
            this.btAuthorize.TabIndex = 6;
            this.btAuthorize.Text = "Continue";
            // 
            // tbEmail
            // 
            this.tbEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEmail.EditValue = "";
            this.tbEmail.Location = new System.Drawing.Point(6, 42);
            this.tbEmail.Margin = new System.Windows.Forms.Padding(6);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbEmail.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.tbEmail.Properties.Appearance.Options.UseFont = true;
            this.tbEmail.Properties.Appearance.Options.UseForeColor = true;
            this.tbEmail.Properties.Appearance.Options.UseTextOptions = true;
            this.tbEmail.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tbEmail.Size = new System.Drawing.Size(208, 22);
            this.tbEmail.TabIndex = 2;
            // 
            // lbRegister
            // 
            this.lbRegister.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbRegister.AutoSize = true;
            this.lbRegister.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbRegister.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbRegister.Location = new System.Drawing.Point(4, 259);
            this.lbRegister.Margin = new System.Windows.Forms.Padding(3);
            this.lbRegister.Name = "lbRegister";
            this.lbRegister.Size = new System.Drawing.Size(211, 16);
            this.lbRegister.TabIndex = 9;
            this.lbRegister.TabStop = true;
            this.lbRegister.Text = "I don't have an account yet";
            // 
            // lbForgetPassword
            // 
            this.lbForgetPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbForgetPassword.AutoSize = true;
            this.lbForgetPassword.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbForgetPassword.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbForgetPassword.Location = new System.Drawing.Point(43, 193);
            this.lbForgetPassword.Margin = new System.Windows.Forms.Padding(3);
            this.lbForgetPassword.Name = "lbForgetPassword";
            this.lbForgetPassword.Size = new System.Drawing.Size(134, 16);
            this.lbForgetPassword.TabIndex = 10;
            this.lbForgetPassword.TabStop = true;
            this.lbForgetPassword.Text = "Forgot your password?";
            // 
            // lbLogOut
            // 
            this.lbLogOut.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbLogOut.AutoSize = true;
            this.lbLogOut.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbLogOut.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbLogOut.Location = new System.Drawing.Point(49, 171);
            this.lbLogOut.Margin = new System.Windows.Forms.Padding(3);
            this.lbLogOut.Name = "lbLogOut";
            this.lbLogOut.Size = new System.Drawing.Size(122, 16);
            this.lbLogOut.TabIndex = 10;
            this.lbLogOut.TabStop = true;
            this.lbLogOut.Text = "Change user";
            // 
            // pnRequiredNote
            // 
            this.pnRequiredNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnRequiredNote.ColumnCount = 2;
            this.pnRequiredNote.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnRequiredNote.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnRequiredNote.Controls.Add(this.lbRequiredNote, 1, 0);
            this.pnRequiredNote.Controls.Add(this.lbRequiredMark, 0, 0);
            this.pnRequiredNote.Location = new System.Drawing.Point(0, 293);
            this.pnRequiredNote.Margin = new System.Windows.Forms.Padding(0);
            this.pnRequiredNote.Name = "pnRequiredNote";
            this.pnRequiredNote.RowCount = 1;
            this.pnRequiredNote.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnRequiredNote.Size = new System.Drawing.Size(453, 33);
            this.pnRequiredNote.TabIndex = 3;
            // 
            // lbRequiredNote
            // 
            this.lbRequiredNote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbRequiredNote.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbRequiredNote.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.lbRequiredNote.Location = new System.Drawing.Point(22, 3);
            this.lbRequiredNote.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.lbRequiredNote.Name = "lbRequiredNote";
            this.lbRequiredNote.Size = new System.Drawing.Size(431, 27);
            this.lbRequiredNote.TabIndex = 1;
            this.lbRequiredNote.Text = "Required field";
            // 
            // lbRequiredMark
            // 
            this.lbRequiredMark.AutoSize = true;
            this.lbRequiredMark.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbRequiredMark.ForeColor = System.Drawing.Color.Salmon;
            this.lbRequiredMark.Location = new System.Drawing.Point(0, 3);
            this.lbRequiredMark.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lbRequiredMark.Name = "lbRequiredMark";
            this.lbRequiredMark.Size = new System.Drawing.Size(16, 16);
            this.lbRequiredMark.TabIndex = 2;
            this.lbRequiredMark.Text = "*";
            this.lbRequiredMark.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnMain
            // 
            this.pnMain.ColumnCount = 1;
            this.pnMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnMain.Controls.Add(this.pnContent, 0, 0);
            this.pnMain.Controls.Add(this.pnRequiredNote, 0, 1);
            this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnMain.Location = new System.Drawing.Point(0, 0);
            this.pnMain.Name = "pnMain";
            this.pnMain.RowCount = 2;
            this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnMain.Size = new System.Drawing.Size(453, 326);
            this.pnMain.TabIndex = 4;
            // 
            // pnContent
            // 
            this.pnContent.ColumnCount = 3;
            this.pnContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnContent.Controls.Add(this.pnAuthorization, 1, 0);
            this.pnContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnContent.Location = new System.Drawing.Point(0, 0);
            this.pnContent.Margin = new System.Windows.Forms.Padding(0);
            this.pnContent.Name = "pnContent";
            this.pnContent.RowCount = 1;
            this.pnContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnContent.Size = new System.Drawing.Size(453, 293);
            this.pnContent.TabIndex = 5;
            // 
            // DemoAuthorizationControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnMain);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "DemoAuthorizationControl";
            this.Size = new System.Drawing.Size(453, 326);
            this.pnAuthorization.ResumeLayout(false);
            this.pnAuthorization.PerformLayout();
            this.pnEmailCaption.ResumeLayout(false);
            this.pnEmailCaption.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmail.Properties)).EndInit();
            this.pnRequiredNote.ResumeLayout(false);
            this.pnRequiredNote.PerformLayout();
            this.pnMain.ResumeLayout(false);
            this.pnContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

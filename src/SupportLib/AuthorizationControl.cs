using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstGlobal.UserAuth;

namespace SupportLib
{
    /// <summary>
    /// Вход в личный кабинет: логин, пароль и кнопка входа.
    /// </summary>
    public class AuthorizationControl : XtraUserControl
    {
        private User _user;
        private string _shownLogin;
        private bool _isPasswordHash;

        public DotNet4Replacement.Action ClickAuthorize;

        private Label lbLogin;
        private TextEdit tbLogin;
        private Label lbPassword;
        private TextEdit tbPassword;
        private SimpleButton btAuthorize;

        public User User
        {
            get
            {
                string login = tbLogin.Text.Trim();
                if (login != _shownLogin)
                    _user.Login = login;

                if (_isPasswordHash) _user.PasswordHash = tbPassword.Text;
                else _user.Password = tbPassword.Text;
                return _user;
            }
            set
            {
                _user = value;
                _shownLogin = value.VisibleLogin ?? value.Login ?? string.Empty;
                tbLogin.Text = _shownLogin;
                tbPassword.Text = value.IsPasswordHash ? value.PasswordHash : value.Password;
                _isPasswordHash = value.IsPasswordHash;
            }
        }

        public string Locale { get; set; }

        public AuthorizationControl()
        {
            InitializeComponent();
            tbPassword.TextChanged += delegate { _isPasswordHash = false; };
            btAuthorize.Click += btAuthorize_Click;
        }

        void btAuthorize_Click(object sender, EventArgs e)
        {
            if (ClickAuthorize != null)
                ClickAuthorize.Invoke();
        }

        private void InitializeComponent()
        {
            this.lbLogin = new Label();
            this.tbLogin = new TextEdit();
            this.lbPassword = new Label();
            this.tbPassword = new TextEdit();
            this.btAuthorize = new SimpleButton();
            this.SuspendLayout();
            // 
            // lbLogin
            // 
            this.lbLogin.AutoSize = true;
            this.lbLogin.Location = new Point(100, 20);
            this.lbLogin.Name = "lbLogin";
            this.lbLogin.Text = "E-mail";
            // 
            // tbLogin
            // 
            this.tbLogin.Location = new Point(100, 40);
            this.tbLogin.Name = "tbLogin";
            this.tbLogin.Size = new Size(208, 22);
            this.tbLogin.TabIndex = 0;
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new Point(100, 75);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Text = "Пароль";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(100, 95);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Properties.PasswordChar = '●';
            this.tbPassword.Size = new Size(208, 22);
            this.tbPassword.TabIndex = 1;
            // 
            // btAuthorize
            // 
            this.btAuthorize.Location = new Point(147, 135);
            this.btAuthorize.Name = "btAuthorize";
            this.btAuthorize.Size = new Size(114, 30);
            this.btAuthorize.TabIndex = 2;
            this.btAuthorize.Text = "Войти";
            // 
            // AuthorizationControl
            // 
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.lbLogin);
            this.Controls.Add(this.tbLogin);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btAuthorize);
            this.Name = "AuthorizationControl";
            this.Size = new Size(405, 230);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

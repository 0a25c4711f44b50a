using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstGlobal.UserAuth;

namespace InstGlobal.SpecialForms
{
    /// <summary>
    /// Запрашивает логин и пароль личного кабинета и сохраняет их в реестр,
    /// откуда их читает помощник лицензий (производитель "RU", как в InstHost.HelperActions).
    /// </summary>
    public class GetAuthCredentials : XtraForm
    {
        private readonly string _locale;
        private readonly string _productName;

        private Label lbLogin;
        private TextEdit tbLogin;
        private Label lbPassword;
        private TextEdit tbPassword;
        private SimpleButton btOk;
        private SimpleButton btCancel;

        public GetAuthCredentials(string visibleLogin, string locale, string productName)
        {
            _locale = locale;
            _productName = productName;
            InitializeComponent();
            Text = "Вход в личный кабинет: " + productName;
            tbLogin.Text = visibleLogin ?? string.Empty;
            btOk.Click += btOk_Click;
        }

        void btOk_Click(object sender, EventArgs e)
        {
            var user = new User { Login = tbLogin.Text.Trim(), Password = tbPassword.Text };
            if (UserAuthInfo.StoreAuthInfoToRegistry("RU", _locale, _productName, user))
                DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lbLogin = new Label();
            this.tbLogin = new TextEdit();
            this.lbPassword = new Label();
            this.tbPassword = new TextEdit();
            this.btOk = new SimpleButton();
            this.btCancel = new SimpleButton();
            this.SuspendLayout();
            // 
            // lbLogin
            // 
            this.lbLogin.AutoSize = true;
            this.lbLogin.Location = new Point(12, 15);
            this.lbLogin.Name = "lbLogin";
            this.lbLogin.Text = "E-mail";
            // 
            // tbLogin
            // 
            this.tbLogin.Location = new Point(90, 12);
            this.tbLogin.Name = "tbLogin";
            this.tbLogin.Size = new Size(200, 20);
            this.tbLogin.TabIndex = 0;
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new Point(12, 45);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Text = "Пароль";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(90, 42);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Properties.PasswordChar = '●';
            this.tbPassword.Size = new Size(200, 20);
            this.tbPassword.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.Location = new Point(134, 75);
            this.btOk.Name = "btOk";
            this.btOk.Size = new Size(75, 23);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(215, 75);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Отмена";
            // 
            // GetAuthCredentials
            // 
            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(302, 110);
            this.Controls.Add(this.lbLogin);
            this.Controls.Add(this.tbLogin);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GetAuthCredentials";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

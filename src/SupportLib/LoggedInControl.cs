using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstGlobal.UserAuth;

namespace SupportLib
{
    /// <summary>
    /// Пользователь вошёл: его имя и кнопка получения лицензии.
    /// </summary>
    public class LoggedInControl : XtraUserControl
    {
        private User _loggedUser;
        private bool _clickGetLicenseDone = true;

        public DotNet4Replacement.Action ClickGetLicense;

        private Label lbUser;
        private SimpleButton btGetLicense;

        public User LoggedUser
        {
            get { return _loggedUser; }
            set
            {
                _loggedUser = value;
                lbUser.Text = value == null ? string.Empty : "Вы вошли как " + (value.VisibleLogin ?? value.Login);
            }
        }

        /// <summary>
        /// Получение лицензии, начатое кнопкой, закончено: кнопка снова доступна.
        /// </summary>
        public bool ClickGetLicenseDone
        {
            get { return _clickGetLicenseDone; }
            set
            {
                _clickGetLicenseDone = value;
                if (IsHandleCreated)
                    BeginInvoke(new MethodInvoker(delegate { btGetLicense.Enabled = _clickGetLicenseDone; }));
            }
        }

        public LoggedInControl()
        {
            InitializeComponent();
            btGetLicense.Click += btGetLicense_Click;
        }

        void btGetLicense_Click(object sender, EventArgs e)
        {
            ClickGetLicenseDone = false;
            if (ClickGetLicense != null)
                ClickGetLicense.Invoke();
        }

        private void InitializeComponent()
        {
            this.lbUser = new Label();
            this.btGetLicense = new SimpleButton();
            this.SuspendLayout();
            // 
            // lbUser
            // 
            this.lbUser.Dock = DockStyle.Top;
            this.lbUser.Name = "lbUser";
            this.lbUser.Size = new Size(405, 40);
            this.lbUser.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btGetLicense
            // 
            this.btGetLicense.Location = new Point(127, 60);
            this.btGetLicense.Name = "btGetLicense";
            this.btGetLicense.Size = new Size(150, 30);
            this.btGetLicense.TabIndex = 0;
            this.btGetLicense.Text = "Получить лицензию";
            // 
            // LoggedInControl
            // 
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.btGetLicense);
            this.Controls.Add(this.lbUser);
            this.Name = "LoggedInControl";
            this.Size = new Size(405, 230);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows a modal message box. Every static Show overload funnels into the four-argument one, which
 * sets the text, caption and optional link, picks a status image from the icon, then blocks in
 * ShowDialog and disposes the form. The link and its "More info:" label appear only when the URL
 * is non-empty.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using System.Drawing;

namespace SupportLib
{
    public partial class InfoMessage : XtraForm
    {
        protected string Header { get { return Text; } set { Text = value; } }
        protected Image StatusImage { get { return pictureBoxStatus.BackgroundImage; } set { pictureBoxStatus.BackgroundImage = value; } }
        protected string Message { get { return labelMessage.Text; } set { labelMessage.Text = value; } }
        protected string HyperLinkUrl
        {
            get { return linkErrLogFile.Text; }
            set
            {
                linkErrLogFile.Text = value;
                // Null or empty hides both the link and its label, so the overloads that pass ""
                // show no link row.
                labelMore.Visible = linkErrLogFile.Visible = !string.IsNullOrEmpty(value);
            }
        }

        protected InfoMessage()
        {
            InitializeComponent();
            linkErrLogFile.Click += linkErrLogFile_Click;
        }

        public static void Show(string message, string caption)
        {
            Show(message, caption, MessageBoxIcon.Asterisk);
        }

        public static void Show(string message, string caption, MessageBoxIcon icon)
        {
            Show(message, caption, "", icon);
        }

        public static void Show(ErrCode errCode, string caption, MessageBoxIcon icon)
        {
            // The help URL, locale and numeric error code fill the resource's format slots 0, 1
            // and 2.
            string hyperlinkUrl = string.Format(Properties.Resources.msgTypicalErrorsPage, SupportLibConf.Default.HelpUrl, SupportLibConf.Default.Locale, (int)errCode);
            Show(errCode.ToMessage(), caption, hyperlinkUrl, icon);
        }

        public static void Show(string message, string caption, string hyperlinkUrl, MessageBoxIcon icon)
        {
            var form = new InfoMessage()
            {
                Message = message,
                Header = caption,
                HyperLinkUrl = hyperlinkUrl
            };

            // Only Hand gets the failure image; all other icons, including the default Asterisk,
            // get the success image.
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    form.StatusImage = Properties.Resources.failure;
                    break;
                default:
                    form.StatusImage = Properties.Resources.success;
                    break;
            }

            form.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            form.Dispose();
        }

        private void linkErrLogFile_Click(object sender, System.EventArgs e)
        {
            Focus();
        }
    }
}

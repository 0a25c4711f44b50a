using System.Drawing;
using System.Windows.Forms;

namespace InstHost.Forms
{
    /// <summary>
    /// Окно ожидания с сообщением, которое показывает AsyncSplash.
    /// </summary>
    public class SplashForm : Form
    {
        private readonly Label lbMessage;

        public SplashForm()
        {
            lbMessage = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Tahoma", 9.75F)
            };
            Controls.Add(lbMessage);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(360, 100);
        }

        public string Message
        {
            get { return lbMessage.Text; }
            set { lbMessage.Text = value; }
        }
    }
}

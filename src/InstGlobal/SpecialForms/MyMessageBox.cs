using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstGlobal.SpecialForms
{
    /// <summary>
    /// Окно сообщения помощника лицензий.
    /// </summary>
    public static class MyMessageBox
    {
        public static void ShowMessage(string msg, string caption = null)
        {
            XtraMessageBox.Show(msg, caption);
        }

        public static void ShowMessage(string msg, string caption, MessageBoxButtons buttons, MessageBoxIcon icons)
        {
            XtraMessageBox.Show(msg, caption, buttons, icons);
        }
    }
}

using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstHost.Forms
{
    /// <summary>
    /// Вопрос о перезагрузке компьютера, нужной для завершения установки.
    /// </summary>
    public static class RebootMessageBox
    {
        public static DialogResult Show()
        {
            return XtraMessageBox.Show(
                "Для продолжения установки необходимо перезагрузить компьютер.\r\nПерезагрузить компьютер сейчас?",
                "Перезагрузка", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}

using System;

namespace InstHost
{
    /// <summary>
    /// Что выполняет TestInstalledSoftwareControl.Initialize: установку или удаление.
    /// </summary>
    public enum InstType
    {
        InstallProduct,
        Uninstall
    }

    /// <summary>
    /// Текст очередного шага установки (событие TestInstalledSoftwareControl.UpdateText).
    /// </summary>
    public class UpdateTextEventArgs : EventArgs
    {
        public UpdateTextEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}

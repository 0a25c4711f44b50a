namespace SupportLib.Services
{
    /// <summary>
    /// Чем закончилась работа установщика.
    /// </summary>
    public enum InstallerStateEnum
    {
        CantStart,
        ErrorFinished,
        InstallationFinishedSuccesfully
    }
}

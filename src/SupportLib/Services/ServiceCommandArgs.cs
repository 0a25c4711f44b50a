using System;

namespace SupportLib.Services
{
    /// <summary>
    /// Аргументы команды установщика.
    /// </summary>
    public class ServiceCommandArgs : EventArgs
    {
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="command">Команда установщика.</param>
        /// <param name="argument">Аргумент команды.</param>
        public ServiceCommandArgs(InstallerServiceCommand command, string argument)
        {
            Command = command;
            Argument = argument;
        }

        /// <summary>
        /// Команда установщика.
        /// </summary>
        public InstallerServiceCommand Command { get; private set; }

        /// <summary>
        /// Аргумент команды.
        /// </summary>
        public string Argument { get; private set; }
    }
}

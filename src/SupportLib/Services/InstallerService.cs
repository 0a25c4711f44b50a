/*
 * Runs a single named-pipe server on its own thread that receives text commands from an installer
 * process, answers each with a short reply and hands recognised commands to subscribers of the
 * static OnCommand event. Callers get the one shared object through Instance, call Init to
 * register it in InstEngine.DiContainer and start the listener, and call Close to stop it. The
 * listener thread and Close share the static mustDie flag and pipeHandle. Other commands are
 * parsed on a new thread, which records the command in ExecutedCommand before raising the event,
 * while licenseKey is answered directly from the listener using ExecutedCommand.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using InstInterface;

namespace SupportLib.Services
{
    /// <summary>
    /// Представляет службу установщика, принимающую команды и исполняющую их.
    /// </summary>
    public class InstallerService : InstEngine.IInstallerService
    {
        /// <summary>
        /// Состояние выполняемой инструкции.
        /// </summary>
        public enum State
        {
            Finished,
            Error
        }

        /// <summary>
        /// Тип продукта с данными.
        /// </summary>
        public const ProductTypeEnum DataProductType = ProductTypeEnum.Data;

        // Предотвратить построение без вызова статических методов.
        private InstallerService()
        {
            // Starts with no license and no command in progress; the listener's licenseKey reply
            // depends on ExecutedCommand being None here.
            LicenseReceived = false;

            ExecutedCommand = InstallerServiceCommand.None;
        }

        /// <summary>
        /// При закрытии приложения закрыть и службу.
        /// </summary>
        private static bool mustDie;
        /// <summary>
        /// Handle of the pipe created by the listener thread; it stays IntPtr.Zero until
        /// CreateNamedPipe succeeds, which is what Close checks before closing it.
        /// </summary>
        private static IntPtr pipeHandle;

        /// <summary>
        /// Активный экземпляр службы.
        /// </summary>
        private static InstallerService current;

        /// <summary>
        /// Команда, которая была исполнена службой установщика.
        /// </summary>
        private InstallerServiceCommand executedCommand;

        /// <summary>
        /// Получена ли лицензия.
        /// </summary>
        private bool licenseReceived;

        /// <summary>
        /// Возникает, когда служба установщика получает команду.
        /// </summary>
        private static EventHandler<ServiceCommandArgs> onCommand;

        /// <summary>
        /// Команда, которая была исполнена службой установщика.
        /// </summary>
        public InstallerServiceCommand ExecutedCommand
        {
            get { return executedCommand; }
            set { executedCommand = value; }
        }

        /// <summary>
        /// Получена ли лицензия.
        /// </summary>
        public bool LicenseReceived
        {
            get { return licenseReceived; }
            set { licenseReceived = value; }
        }

        /// <summary>
        /// Событие, возникающее после принятия команды службой установщика.
        /// </summary>
        public static event EventHandler<ServiceCommandArgs> OnCommand
        {
            add
            {
                // Lock-free subscribe: read the current delegate, build the combined one and
                // publish it only if onCommand still holds the value read; if another thread
                // changed it in between, CompareExchange returns that newer value and the loop
                // retries.
                EventHandler<ServiceCommandArgs> original;
                EventHandler<ServiceCommandArgs> actual;
                do
                {
                    original = onCommand;
                    EventHandler<ServiceCommandArgs> updated = 
                        (EventHandler<ServiceCommandArgs>) Delegate.Combine(original, value);
                    actual = Interlocked.CompareExchange(ref onCommand, updated, original);
                }
                while (actual != original);
            }
            remove
            {
                // Same compare-and-swap retry as add; Delegate.Remove gives null once the last
                // handler is removed, so onCommand returns to null.
                EventHandler<ServiceCommandArgs> original;
                EventHandler<ServiceCommandArgs> actual;
                do
                {
                    original = onCommand;
                    EventHandler<ServiceCommandArgs> updated =
                        (EventHandler<ServiceCommandArgs>)Delegate.Remove(original, value);
                    actual = Interlocked.CompareExchange(ref onCommand, updated, original);
                }
                while (actual != original);
            }
        }

        /// <summary>
        /// Вызвать событие onCommand.
        /// </summary>
        /// <param name="e">Аргументы команды.</param>
        private void OnOnCommand(ServiceCommandArgs e)
        {
            // The local copy keeps the null check and the call on the same delegate even if a
            // handler is removed on another thread in between; handlers run on the raising thread,
            // which for ExecuteCommand is its worker thread.
            EventHandler<ServiceCommandArgs> handler = onCommand;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Текущий экземпляр службы.
        /// </summary>
        public static InstallerService Instance
        {
            // Created on first access and returned on every later access, so the static listener
            // code and outside callers share one ExecutedCommand.
            get { return current ?? (current = new InstallerService()); }
        }

        /// <summary>
        /// Инициализировать слушатель каналов службы установщика.
        /// </summary>
        public void Init()
        {
            // Registration comes first so the container can resolve this instance before any
            // command arrives; mustDie is cleared so a listener can be started again after Close.
            InstEngine.DiContainer.Register<InstEngine.IInstallerService>(this);
            mustDie = false;
            // Создаем отдельный поток для прослушивания.
            new Thread(NamedPipeListener).Start();
        }

        /// <summary>
        /// Предупреждение при удалении продукта, работающего с облаком.
        /// </summary>
        public string UninstallWarningForCloud()
        {
            return "Удаление программы не удаляет данные, сохранённые в облаке. Они останутся доступны после повторной установки.";
        }

        /// <summary>
        /// Закрыть поток каналов.
        /// </summary>
        public void Close()
        {
            // The listener checks mustDie only at the top of its outer loop, between client
            // connections, so a session in progress keeps reading until ReadFile fails.
            mustDie = true;
            if (pipeHandle != IntPtr.Zero)
                CloseHandle(pipeHandle);
        }

        /// <summary>
        /// Поток слушателя каналов установщика.
        /// </summary>
        private static void NamedPipeListener()
        {
            try
            {
                // Открыть именованный канал.
                string pipeFile = @"\\.\pipe\CysaVoLicenser";
                byte[] buffer = new byte[1024];
                // Duplex pipe with pipe mode 0 (byte stream, blocking calls), at most one
                // instance, 16 KB buffers each way, default timeout and default security; each
                // ReadFile call still takes at most 1024 bytes into buffer.
                IntPtr hFile = CreateNamedPipe(pipeFile, PIPE_ACCESS_DUPLEX, 0, 1, BUFFER_COUNT,
                                               BUFFER_COUNT, 0, IntPtr.Zero);
                if (hFile == INVALID_HANDLE_VALUE)
                    throw new Exception("Не смог создать канал, код ошибки: " + Marshal.GetLastWin32Error());
                // Stored only after the INVALID_HANDLE_VALUE check, so Close never gets the
                // failure value.
                pipeHandle = hFile;

                // Each pass serves one client: wait for a connection, then read commands until a
                // read fails.
                while (!mustDie)
                {
                    // Ожидаем входящих соединений.
                    if (!ConnectNamedPipe(hFile, IntPtr.Zero))
                    {
                        // ERROR_PIPE_CONNECTED means the client connected between CreateNamedPipe
                        // and ConnectNamedPipe; the pipe is usable, so control falls through to
                        // reading.
                        if ((uint)Marshal.GetLastWin32Error() == ERROR_PIPE_CONNECTED)
                        {
                            // Если уже подключено.
                        }
                        else
                        {
                            // Если при подключении поизошла ошибка.
                            DisconnectNamedPipe(hFile);
                            // Any other failure resets the pipe and waits for the next client.
                            continue;
                        }
                    }

                    // Читаем файл, получая команды от сборщика установщика.
                    uint bytesRead = 0;
                    // Blocks until data arrives; the loop ends when ReadFile returns false, for
                    // example after the client closes its end.
                    while (ReadFile(hFile, buffer, (uint)buffer.Length, ref bytesRead, IntPtr.Zero))
                    {
                        string inputData = Encoding.Default.GetString(buffer, 0, (int)bytesRead);
                        // Fields are separated by [END] and empty fields dropped:
                        // Install[END]C:\App[END] gives two fields, so command is Install and
                        // argument is C:\App. Input made only of separators gives no fields, and
                        // no reply is sent for it.
                        string[] commandChain = inputData.Split(new[] { "[END]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (commandChain.Length == 0)
                        {
                            Logger.WriteW("Не смог выполнить команду с ошибкой: " + inputData);
                        }
                        else
                        {
                            string command = commandChain[0];

                            // An argument is taken only when there are exactly two fields; one
                            // field, or three or more, leave it null.
                            string argument = commandChain.Length == 2 ? commandChain[1] : null;

                            Logger.Write("Выполнение команды: " + command, Logger.MessageStatus.LogOnly);
                            // licenseKey is answered on the listener thread and never dispatched:
                            // ACK when ExecutedCommand is None, otherwise WHOIS.
                            if (command == "licenseKey")
                            {
                                string reply = "ACK";
                                if (Instance.ExecutedCommand != InstallerServiceCommand.None)
                                {
                                    reply = "WHOIS";
                                    string msg = "Я еще работаю над предыдущей командой: " + Instance.ExecutedCommand;
                                    Logger.Write(msg, Logger.MessageStatus.LogOnly);
                                }
                                WritePipe(hFile, reply);
                            }
                            else
                            {
                                // ExecuteCommand returns as soon as its thread starts, so the ACK
                                // confirms receipt only; an unknown command name is still
                                // acknowledged and shows up only in the log written by the worker
                                // thread.
                                Instance.ExecuteCommand(command, argument);
                                Logger.Write("Команда передана на выполнение: " + command, Logger.MessageStatus.LogOnly);
                                // Отправляем ответ обратно, чтобы сообщить, что команду мы получили.
                                WritePipe(hFile, "ACK");
                            }
                        }
                    }
                }

                if (hFile != IntPtr.Zero)
                {
                    DisconnectNamedPipe(hFile);
                }
            }
            catch (Exception e)
            {
                // Any failure, pipe creation included, ends the thread; it is logged and not
                // rethrown, so the listener does not restart by itself.
                Logger.WriteE("Ошибка в работе потока именнованных каналов: " + e);
            }
        }

        /// <summary>
        /// Записать сообщение в именованный канал.
        /// </summary>
        /// <param name="hPipe">Дескриптор канала.</param>
        /// <param name="message">Сообщение.</param>
        private static void WritePipe(IntPtr hPipe, string message)
        {
            uint bytesWritten = 0;
            // String.Format turns a null message into an empty string; the bytes use
            // Encoding.Default, the same encoding that decodes incoming commands.
            byte[] data = Encoding.Default.GetBytes(String.Format("{0}", message).ToCharArray());
            // Write and flush errors are logged, never thrown, so a failed reply does not stop the
            // listener; ERROR_IO_PENDING is not logged.
            if (!WriteFile(hPipe, data, (uint)data.Length, ref bytesWritten, IntPtr.Zero))
            {
                uint writeError = (uint)Marshal.GetLastWin32Error();
                if (writeError != ERROR_IO_PENDING)
                {
                    Logger.WriteW("Не смог записать в канал, код ошибки: " + writeError);
                }
            }

            // On a pipe, FlushFileBuffers waits until the client has read everything written, so
            // the listener goes back to ReadFile only after the reply is taken.
            if (!FlushFileBuffers(hPipe))
            {
                uint flushError = (uint)Marshal.GetLastWin32Error();
                if (flushError != ERROR_IO_PENDING)
                {
                    Logger.WriteW("Не смог сбросить буферы канала, код ошибки: " + flushError);
                }
            }
        }

        /// <summary>
        /// Выполнить указанную команду службы.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="argument">Аргумент команды.</param>
        public void ExecuteCommand(string command, string argument = null)
        {
            // Выполняем команду в новом потоке, чтобы не блокировать
            // прослушивание именованных каналов.
            try
            {
                // Parsing and the event run on this new thread, so a slow handler does not hold up
                // the pipe; ExecutedCommand is set before handlers run, so later licenseKey
                // requests answer WHOIS unless the parsed command is None.
                new Thread(() =>
                {
                    InstallerServiceCommand parsedCommand;
                    if (!ParseCommand(command, true, out parsedCommand))
                    {
                        Logger.WriteE("Не смог выполнить команду " + command);
                        return;
                    }
                    ExecutedCommand = parsedCommand;
                    var args = new ServiceCommandArgs(parsedCommand, argument);
                    OnOnCommand(args);
                }).Start();
            }
            catch (Exception e)
            {
                // Only a failure to create or start the thread lands here; exceptions inside the
                // thread body are not caught by this block.
                Logger.WriteE(String.Format("Не смог выполнить команду 【{0}】: {1}", command, e));
            }
        }

        /// <summary>
        /// Попробовать разобрать команду.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="ignoreCase">Игнорировать ли регистр.</param>
        /// <param name="result">Полученный тип команды.</param>
        /// <returns>Возвращает <b>true</b>, если получилось, <b>false</b>, если нет.</returns>
        private bool ParseCommand(string command, bool ignoreCase, out InstallerServiceCommand result)
        {
            // An out parameter must be assigned before the try; ExecuteCommand ignores result
            // whenever false is returned.
            result = InstallerServiceCommand.Next;
            try
            {
                // With ignoreCase true a member name matches in any letter case, and Enum.Parse
                // also accepts numeric strings; null, empty or unknown names throw and produce
                // false.
                result = (InstallerServiceCommand)Enum.Parse(typeof(InstallerServiceCommand), command, ignoreCase);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Win32 API functions

        /// <summary>
        /// SetLastError on every import lets Marshal.GetLastWin32Error report the error code of the
        /// call just made.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateNamedPipe(string name, uint openMode, uint pipeMode,
                                                     uint maxCount, uint outBufSize, uint inBufSize, uint timeOut,
                                                     IntPtr security);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ConnectNamedPipe(IntPtr handle, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ReadFile(IntPtr file, byte[] buffer, uint toRead, ref uint wasRead, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(IntPtr file, byte[] buffer, uint toWrite, ref uint dummy, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FlushFileBuffers(IntPtr file);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DisconnectNamedPipe(IntPtr pipe);

        #endregion

        #region Win32 API constants

        const uint PIPE_ACCESS_DUPLEX = 0x3;
        const uint BUFFER_COUNT = 0x4000; // 16KB

        const uint ERROR_IO_PENDING = 0x3e5;
        const uint ERROR_PIPE_CONNECTED = 0x217;

        /// <summary>
        /// CreateNamedPipe signals failure with this value (-1), not with zero.
        /// </summary>
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        #endregion

    }
}

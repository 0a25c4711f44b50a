/*
 * Entry point of an installer host. Main first refuses to run if a registry marker was written
 * after the current Windows boot, then reads command-line switches and loads AppSettings. It then
 * does one of three things: activates hardware, copies itself to a temporary folder and relaunches
 * from there for an uninstall, or runs the setup wizard form. After the wizard it starts a cleanup
 * executable and kills its own process. Assemblies that fail to resolve normally are loaded from
 * decompressed resources through CurrentDomain_AssemblyResolve.
 */
using System;
using System.Windows.Forms;
using InstHost.Forms;
using InstInterface;
using SupportLib.Services;

namespace InstHost
{
    using System.IO;
    using System.Diagnostics;
    using System.Threading;
    using System.Reflection;
    using System.Drawing;
    using Microsoft.Win32;

    public static class Program
    {
        /// <summary>
        /// Set by an /UNINSTALLAPPFROMPATH= prefix argument, or by Main when the loaded settings
        /// request an uninstall.
        /// </summary>
        public static bool ExtInstallInstruction { get; set; }

        /// <summary>
        /// Set by /TESTSYSTEM. When it is true, Main initializes InstallerService before the wizard
        /// runs and closes it after the wizard finishes.
        /// </summary>
        public static bool TestSystem { get; set; }

        /// <summary>
        /// Set by /NOADDSOFTWARE. Main stores the flag but does not read it itself.
        /// </summary>
        public static bool NoAddSoftware { get; set; }

        /// <summary>
        /// Трассировать запросы
        /// </summary>
        public static bool NeedTraceRequests { get; set; }

        /// <summary>
        /// Holds the splash created in Main. It is null before creation and after
        /// CloseSplashScreen, so a second call to CloseSplashScreen does nothing.
        /// </summary>
        private static AsyncSplash fnSplashScreen = null;
        
        internal static void CloseSplashScreen()
        {
            if (fnSplashScreen != null)
                fnSplashScreen.Dispose();
            
            fnSplashScreen = null;
        }

        /// <summary>
        /// Проверяет, запускался ли уже процесс установки в текущем сеансе Windows.
        /// Если запускался, выводит сообщение и возвращает true.
        /// </summary>
        private static bool ExtremeRun()
        {
            bool result = false;

            try
            {
                // The key is opened writable because the stored value may be deleted below.
                var key = (RegistryKey)Registry.CurrentUser.OpenSubKey(@"Software\286", true);
                if (key != null && key.GetValue("2005872332") != null)
                {
                    // The stored value is read as an Int64 and decoded with DateTime.FromBinary.
                    DateTime PrevRunTime = DateTime.FromBinary(Convert.ToInt64(key.GetValue("2005872332")));
                    DateTime CurrentTime = DateTime.Now;

                    // Boot time is the current time minus the milliseconds since boot. The uint
                    // cast keeps the offset positive after the int TickCount wraps negative. For
                    // example, a TickCount of 3,600,000 gives a boot time one hour ago.
                    DateTime ChangedTime = CurrentTime.AddMilliseconds(-(uint)Environment.TickCount);
                    Logger.Write("Время загрузки системы: " + ChangedTime + "; текущее время: " + DateTime.Now);
                    // A recorded run later than the boot time means the run happened in this
                    // Windows session, so Main is told to stop. An older value is deleted, and
                    // installation continues.
                    if (ChangedTime < PrevRunTime)
                    {
                        MessageBox.Show("С данного компьютера уже запускался процесс установки, в данный момент программа не может продолжить\r\n" +
                                        "работу, существует опасность  некорректной установки.\r\n\r\n" + 
                                        "Обратитесь в службу технической поддержки. ", "Установка 2005", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        result = true;
                    }
                    else
                    {
                        // Чистим время последнего запуска, так как программа завершилась нормально
                        key.DeleteValue("2005872332");
                    }

                    key.Close();
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Основная программа.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // The check runs before any handler, splash or logger setup, so a blocked run leaves
            // nothing behind.
            if (ExtremeRun()) // проверка на "экстремальный" запуск
                return;

            // The resolve hook is attached before InstallerSetup.Initialize, so any assembly that
            // fails to resolve during that call and everything after it goes through the resource
            // loader.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            Application.SetCompatibleTextRenderingDefault(false);
            Installer.InstallerSetup.Initialize();
            Application.EnableVisualStyles();

            ExtInstallInstruction = false;
            TestSystem = false;
            NoAddSoftware = false;

            #region Анализ параметров запуска программы
            // Arguments are checked in order. /ACTIVATEHARDWARE ends Main at once, so switches
            // after it are ignored and no splash or wizard appears.
            foreach (string argument in args)
            {
                if (argument.StartsWith(@"/UNINSTALLAPPFROMPATH="))
                    ExtInstallInstruction = true;

                if (argument == @"/TESTSYSTEM")
                    TestSystem = true;

                if (argument == @"/NOADDSOFTWARE")
                    NoAddSoftware = true;

                if (argument == @"/ACTIVATEHARDWARE")
                {
                    ActivateHardwareAndRun();
                    return;
                }

                if (argument == @"/TRACEREQUESTS")
                    NeedTraceRequests = true;
            }
            #endregion

            // The splash is shown only on the normal and uninstall paths, after argument parsing.
            fnSplashScreen = new AsyncSplash("Подготовка к установке...", true, default(Point));

            // Both handlers only write to the log.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ProcessErrorHandler);
            Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionHandler);

            Logger.ProcessId = Process.GetCurrentProcess().Id;
            Logger.Write("ProcessId = " + Logger.ProcessId + ";");
            Logger.Write("Platform: " + Environment.OSVersion.Version);
            AppSettings.Instance.Load();
            Logger.Write(@"Настройки программы загружены");

            // BaseDirectory normally ends with a separator, and the cleanup path below relies on
            // that when it concatenates a file name.
            string currentPath = AppDomain.CurrentDomain.BaseDirectory;

            if (AppSettings.Instance.Uninstall)
            {
                ExtInstallInstruction = true;
                Logger.Write(@"Установлен признак необходимости удаления программы");
                Logger.Write(@"Папка программы -- " + currentPath);

                string dotNetDir = Path.Combine(Path.GetTempPath(), @"DOTNET386");

                // Trailing separators are trimmed and case is ignored before comparing. When
                // already running from the temporary folder, execution falls through to the wizard
                // instead of copying again.
                if (!string.Equals(currentPath.TrimEnd('\\', '/'), dotNetDir.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                {
                    #region Запуск удаления из временной директории
                    try
                    {
                        if (Directory.Exists(dotNetDir))
                        {
                            Logger.Write(@"Очишение временной диристории от временных файлов -- " + dotNetDir);
                            // The folder is removed recursively, so stale files from an earlier
                            // uninstall do not survive.
                            Directory.Delete(dotNetDir, true);
                        }

                        Logger.Write(@"Создание временной диристории для хранения временных файлов -- " + dotNetDir);
                        Directory.CreateDirectory(dotNetDir);
                        Logger.Write(@"Копирование файлов программы в -- " + dotNetDir);

                        var files = Directory.GetFiles(currentPath);
                        for (int i = 0; i < files.Length; i++)
                        {
                            var file = files[i];
                            // Only top-level files are copied, and the existing 386installer.exe
                            // is skipped. A file ending in ".exe.X" takes its place: "setup.exe.X"
                            // becomes DOTNET386\386installer.exe, and other files keep their
                            // names.
                            if (!file.EndsWith("386installer.exe"))
                            {
                                if (file.EndsWith(".exe.X"))
                                    File.Copy(file, Path.Combine(dotNetDir, "386installer.exe"), true);
                                else
                                    File.Copy(file, Path.Combine(dotNetDir, Path.GetFileName(file)), true);
                            }
                        }

                        Logger.Write(@"Запуск " + Path.Combine(dotNetDir, "386installer.exe"));
                        // The relaunched copy is started without arguments, and this process does
                        // not wait for it.
                        Process.Start(Path.Combine(dotNetDir, "386installer.exe"));
                    }
                    catch (Exception ex)
                    {
                        Logger.Write("Невозможно выполнить: " + ex, Logger.MessageStatus.FAILURE);
                        MessageBox.Show("Невозможно выполнить: " + ex.Message);
                    }
                    #endregion

                    // The splash is closed whether the copy succeeded or failed, before Main
                    // returns.
                    CloseSplashScreen();
                    return;
                }
            }

            Logger.Write(@"Запуск мастера установки");
            // Both cultures are set only after settings are loaded and the uninstall branch has
            // run, so earlier log text uses the default culture.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
            WCFContext.Init();

            if (TestSystem)
                InstallerService.Instance.Init();

            // This call blocks until the main form closes.
            Application.Run(Installer.InstallerSetup.CreateMainForm());
            Logger.Write(@"Работа мастера установки завершена");

            if (AppSettings.Instance.Uninstall)
            {
                Logger.Write(@"Сохранение настроек после удаления программы");
                // Settings are saved only on the uninstall path.
                AppSettings.Instance.Save();
            }

            Logger.Write(@"Запуск очистки временных файлов");

            try
            {
                // Plain concatenation; it depends on currentPath ending with a separator.
                string FILE_NAME = currentPath + "386F_Clear_records_files.exe";
                if (File.Exists(FILE_NAME))
                    new Process { StartInfo = new ProcessStartInfo { FileName = FILE_NAME, WindowStyle = ProcessWindowStyle.Hidden } }.Start(); // 386F_Clear_records_files.exe
            }
            catch (Exception)
            {
            }

            if (TestSystem)
                InstallerService.Instance.Close();

            // Killing the process ends it immediately, so nothing after this line and no normal
            // shutdown code runs.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Активирует оборудование, перезагружает лицензии и запускает программу.
        /// </summary>
        private static void ActivateHardwareAndRun()
        {
            // The handlers are registered here as well, because Main returns before reaching its
            // own registration on this path.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ProcessErrorHandler);
            Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionHandler);
            Logger.ProcessId = Process.GetCurrentProcess().Id;
            Logger.Write("Активация оборудования, ProcessId = " + Logger.ProcessId + ";");

            try
            {
                // Index 2 is the second argument after the executable path. If it is missing, an
                // exception is thrown, which only the finally block below observes.
                string programFile = Environment.GetCommandLineArgs()[2];
                // The startup path is split on backslashes. For C:\a\M\H\I\bin the parts are [C:,
                // a, M, H, I, bin], giving ID = I, Hd = H and mac = M. The last segment is
                // ignored.
                var hdtype = Application.StartupPath.Split(new[] {@"\"}, StringSplitOptions.RemoveEmptyEntries);

                if (hdtype.Length > 4)
                {
                    string ID = hdtype[hdtype.Length - 2];
                    string Hd = hdtype[hdtype.Length - 3];
                    string mac = hdtype[hdtype.Length - 4];

                    WCFContext.Init();
                    if (HelperActions.ActivateHardwareAndReloadLicenses(mac, Hd, ID))
                    {
                        // The program name is resolved against HelperActions.ProductDir, not
                        // against the startup folder.
                        string executeFile = HelperActions.ProductDir + @"\" + programFile;
                        try
                        {
                            if (File.Exists(executeFile))
                                Process.Start(executeFile); // Запускаем программу
                            else
                                Logger.Write(string.Format("Файл {0} не найден", executeFile));
                        }
                        catch
                        {
                            // Only the file name is logged, not the exception details.
                            Logger.Write(string.Format("Ошибка Запуска {0}", executeFile));
                        }
                    }
                }
                else
                {
                    Logger.Write("Неверные параметры запуска программы");
                }
            }
            finally
            {
                // Logged on every exit from the method, including after an exception.
                Logger.Write("Заверше2. ProcessId = " + Logger.ProcessId + ";");
            }
        }

        /// <summary>
        /// Handles exceptions on the UI thread. Because a handler is attached, Windows Forms does
        /// not show its default error dialog, and only log entries are written.
        /// </summary>
        private static void ThreadExceptionHandler(Object sender, ThreadExceptionEventArgs e)
        {
            Logger.Write("В потоке инсталлятора возникло исключение");
            Logger.Write(e.Exception.Message);
            Logger.Write(e.Exception.StackTrace);
        }

        /// <summary>
        /// Logging here does not stop the runtime from terminating the process after an unhandled
        /// exception.
        /// </summary>
        private static void ProcessErrorHandler(Object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Write("В рамках инсталятора возникло непредвиденное исключение");
            Logger.Write(e.ExceptionObject.ToString());

            // ExceptionObject may not be an Exception, so the message and stack trace are written
            // only when the cast succeeds.
            var error = e.ExceptionObject as Exception;

            if (error != null)
            {
                Logger.Write(error.Message);
                Logger.Write(error.StackTrace);
            }
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            byte[] assemblyData;

            try
            {
                string[] assemblyFileData = args.Name.Split(new[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);

                if (assemblyFileData.Length > 0)
                {
                    // Если сборка находится в ресурсе, то загружает ее оттуда (решение проблем переносимости)
                    assemblyData = Compresser.Decompress(Instructions.ResourceManager.FromResource(assemblyFileData[0]));
                    // Empty decompressed data falls through to the failure log and a null result.
                    if (assemblyData.Length > 0)
                        return Assembly.Load(assemblyData);
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Все плохо === {0}: {1}", args.Name, ex));
            }

            Logger.Write(string.Format("Сборка {0} невозможно загрузить", args.Name));
            // Returning null tells the runtime the assembly could not be provided, so the original
            // load fails.
            return default(Assembly);
        }
    }
}

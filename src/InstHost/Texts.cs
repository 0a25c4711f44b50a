using System.Resources;

namespace InstHost
{
    /// <summary>
    /// Тексты и пути проверки установленного продукта (страница тестирования).
    /// </summary>
    internal static class Txt
    {
        public const string LOG = "Тестирование: ";
        public const string LOG_ERROR = "Ошибка тестирования: ";
        public const string WaitCheckStatus_Log = "Ожидание проверки состояния продукта...";
        public const string CheckingProduct = "Проверка продукта...";
        public const string TryingToStopSoftware = "Попытка остановить работающие программы продукта...";
        public const string TestPassed = "Тест пройден";
        public const string TestFailed = "Тест не пройден";
        public const string BrowseVerifyIE = "Проверьте настройки обозревателя и повторите проверку.";
        public const string ErrorStopTheProductOrLogOut = "Не удалось остановить продукт. Закройте его или завершите сеанс и повторите проверку.";
        public const string PleaseManuallyChangeSetting = "Измените настройку вручную: ";
        public const string WarningCaption = "Внимание";
        public const string SingleBackslash = @"\";
        public const string DoubleBackslash = @"\\";
        public const string ProductFolderSuffix = "";
        public const string TestArgumentFile = @"\test.arg";
        public const string SLASH_IMAGE_COI_INSTANCE_EXAMPLEEXE = @"\Image\coi_instance_example.exe";
        public const string TestProcessArguments = "/TEST";
        public const string ClientExe = @"\Client.exe";
        public const string HelperExe = @"\Helper\Helper.exe";
        public const string SetupExe = @"\Setup.exe";
        public const string VendorProduct = "Vendor";
        public const string CustomerProduct = "Customer";
        public const string ClosingApplicationsViaFile = "Закрытие программ продукта";
        public const string ClosingCustomerApplicationViaFile = "Закрытие клиентской программы продукта";
        public const string RestoringApplications = "Восстановление запуска программ продукта";
        public const string RestoringCustomerApplication = "Восстановление запуска клиентской программы продукта";
        public const string DisallowRunKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\DisallowRun";
        public const string Is1 = "1";
        public const string DenyAtLogin = "запрет запуска при входе";
        public const string DisallowRunWritten = "В реестр записан запрет запуска {0} ({1})";
        public const string DisallowRunError = "Ошибка запрета запуска: ";
        public const string UndoDisallowRunError = "Ошибка снятия запрета запуска: ";
        public const string ValueRemoved = " удалено";
        public const string ValueNotPresent = " отсутствует";
        public const string ValuePrefix = "Значение ";
        public const string InRegistry = " в реестре:";
    }

    /// <summary>
    /// Тексты сообщений установки и удаления.
    /// </summary>
    internal static class StringTable
    {
        public const string error = "Ошибка";
        public const string CannotClearData = "Невозможно удалить данные продукта: {0}";
        public const string CantCreateService = "Невозможно запустить службу установки";
        public const string DataClearDone = "Данные продукта очищены";
        public const string ErrorOccurredLogData = "Произошла ошибка: {0}. Подробности в журнале установки.";
        public const string FinalInstalationStep = "Завершение установки";
        public const string InfoLogField = "Информация: ";
        public const string InstalationFinishedWitnErrors = "Установка завершилась с ошибками";
        public const string InstalationInterrupted = "Установка прервана";
        public const string ProductFinishedSuccessfully = "Продукт успешно обработан";
        public const string SecondTestDone = "Проверка после установки выполнена";
        public const string SecondTestDoneInstallationCanceled = "Проверка после установки выполнена, установка отменена";
        public const string ProductRemoved = "Продукт удалён";
        public const string UninstallationCanceled = "Удаление прервано";
        public const string UnknownOrCancel = "Неизвестное состояние или отмена: {0}";
    }

    /// <summary>
    /// Названия команд службы установщика для журнала (ресурс CommandLogString.resx).
    /// </summary>
    internal static class CommandLogString
    {
        public static readonly ResourceManager ResourceManager = new ResourceManager("InstHost.CommandLogString", typeof(CommandLogString).Assembly);
    }
}

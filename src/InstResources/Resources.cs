namespace InstResources
{
    /// <summary>
    /// Тексты помощника лицензий (InstHost.HelperActions).
    /// </summary>
    public static class Resources
    {
        public const string MessageCaption = "Активация лицензии";

        /// <summary>{0} - продукт, {1} - локаль, {2} - версия.</summary>
        public const string ProductNotRegistered = "Продукт {0} ({1}, версия {2}) не зарегистрирован на этом компьютере. Переустановите продукт.";

        /// <summary>{0} - время, после которого можно повторить запуск.</summary>
        public const string TimeLimit = "Помощник лицензий уже запускался недавно. Повторный запуск возможен после {0}.";

        public const string SearchingSaleId = "Поиск номера продажи...";
        public const string SaleIdReadingException = "Ошибка чтения номера продажи: ";
        public const string SaleNotFound = "Номер продажи не найден. Переустановите продукт.";
        public const string SearchingUserArea = "Подключение к личному кабинету...";

        /// <summary>{0} - описание ошибки.</summary>
        public const string CannotGetAccessToTheUserArea = "Нет доступа к личному кабинету. {0}";

        public const string WaitForDownload = "Подождите, идёт загрузка лицензии...";
        public const string CheckingTheConnection = "Проверка соединения...";
        public const string CannotCreateHardwareFile = "Не удалось создать файл описания оборудования.";

        /// <summary>{0} - описание ошибки.</summary>
        public const string CannotDownload = "Не удалось загрузить лицензию: {0}";

        /// <summary>{0} - текст исключения.</summary>
        public const string UnexpectedExceptionWhileActivating = "Непредвиденная ошибка при активации лицензии: {0}";
    }
}

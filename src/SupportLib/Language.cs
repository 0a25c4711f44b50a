namespace SupportLib
{
    /// <summary>
    /// Тексты выбора продажи (SelectSaleControl).
    /// </summary>
    internal static class Language
    {
        /// <summary>{0} - исключение.</summary>
        public const string SelectfOperationTimeout = "Не удалось автоматически выбрать лицензию: {0}";

        public const string SelectYouAlreadySelectedLicense = "Выбрана лицензия с наименьшей стоимостью активации.";
    }
}

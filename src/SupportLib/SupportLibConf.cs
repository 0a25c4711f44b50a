namespace SupportLib
{
    /// <summary>
    /// Настройки модуля лицензирования.
    /// </summary>
    internal sealed class SupportLibConf
    {
        private static readonly SupportLibConf defaultInstance = new SupportLibConf();

        public static SupportLibConf Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Адрес справки (страница типичных ошибок строится из него, см. Resources.msgTypicalErrorsPage).</summary>
        public string HelpUrl
        {
            get { return "https://www.vendor-site.example/help"; }
        }

        public string Locale
        {
            get { return "ru-ru"; }
        }
    }
}

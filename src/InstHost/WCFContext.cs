namespace InstHost
{
    /// <summary>
    /// Контекст веб-служб. Служба лицензий вызывается через WebServiceFunctions (HttpWebRequest), которой настройка контекста не нужна.
    /// </summary>
    public static class WCFContext
    {
        public static void Init()
        {
            System.Net.ServicePointManager.Expect100Continue = false;
        }
    }
}

namespace InstHostLib
{
    /// <summary>
    /// Тексты библиотеки установщика.
    /// </summary>
    public static class Resources
    {
        public static class Messages
        {
            public const string COMMAND_FAILED = "Ошибка выполнения команды.\r\n{0}";
            public const string FONT_MAIN = "Tahoma";
        }
    }
}

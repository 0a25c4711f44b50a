namespace SupportLib
{
    public partial class UserAreaFunctions
    {
        /// <summary>
        /// Первое поле ответа веб-службы при успехе (поля разделены ':'); при сбое WebServiceFunctions возвращает "FALSE".
        /// </summary>
        public const string SuccessStatus = "TRUE";

        /// <summary>
        /// Начало ответа веб-службы с кодом ошибки: "Error_...:текст ошибки".
        /// </summary>
        public const string WSerrerCodePrefix = "Error_";
    }
}

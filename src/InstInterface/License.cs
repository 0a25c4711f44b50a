namespace InstInterface
{
    /// <summary>
    /// Лицензия продукта, полученная с сервера лицензий.
    /// </summary>
    public class License : ILicense
    {
        public byte[] Content { get; set; }
    }
}

namespace InstHostLib
{
    /// <summary>
    /// Программа, которую можно запустить после установки продукта.
    /// </summary>
    public class RunAfterProcessDesc
    {
        public string Name { get; set; }
        public bool Checked { get; set; }
        public string Path { get; set; }
    }
}

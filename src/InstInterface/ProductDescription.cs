using System;

namespace InstInterface
{
    public enum ProductTypeEnum
    {
        Soft,
        Component,
        Data,
        InstallerOnly
    }

    /// <summary>
    /// Описание продукта: имя, версия, сборка и место установки.
    /// </summary>
    public class ProductDescription
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string TypeID { get; set; }
        public string Version { get; set; }
        public DateTime BuildDate { get; set; }
        public string Checksum { get; set; }
        /// <summary>Зарегистрированная форма продукта: "папка установки|контрольная сумма".</summary>
        public string Format
        {
            get { return format ?? InstallDir + "|" + Checksum; }
            set { format = value; }
        }
        private string format;
        public string Locale { get; set; }
        public string Manufacturer { get; set; }
        public string RegistryPath { get; set; }
        public string InstallDir { get; set; }
        public string InstallLocation { get; set; }
        public bool OldInstallStyle { get; set; }
        /// <summary>Место, нужное продукту на диске, МБ.</summary>
        public long Size { get; set; }
        public ProductTypeEnum ProductType { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

using System;
using System.IO;
using System.Xml.Serialization;
using InstInterface;

namespace InstHost
{
    /// <summary>
    /// Настройки программы установки, хранятся в файле settings.xml рядом с программой.
    /// </summary>
    public class AppSettings
    {
        private static AppSettings _instance;

        public static AppSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AppSettings();
                    _instance.Load();
                }
                return _instance;
            }
        }

        public static string FileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml"); }
        }

        /// <summary>Установка продукта.</summary>
        public bool Install { get; set; }

        /// <summary>Программа запущена для удаления продукта.</summary>
        public bool Uninstall { get; set; }

        /// <summary>Адрес службы лицензий вместо адресов по умолчанию (например, http://127.0.0.1:8731).</summary>
        public string LicenseServiceUrl { get; set; }

        /// <summary>Файл с открытым ключом RSA службы лицензий для упаковки запросов.</summary>
        public string PackerKeyFile { get; set; }

        public void Load()
        {
            try
            {
                if (!File.Exists(FileName))
                    return;

                using (var stream = File.OpenRead(FileName))
                {
                    var loaded = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
                    Install = loaded.Install;
                    Uninstall = loaded.Uninstall;
                    LicenseServiceUrl = loaded.LicenseServiceUrl;
                    PackerKeyFile = loaded.PackerKeyFile;
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Settings loading failed: " + ex, Logger.MessageStatus.Warning);
            }
        }

        public void Save()
        {
            try
            {
                using (var stream = File.Create(FileName))
                    new XmlSerializer(typeof(AppSettings)).Serialize(stream, this);
            }
            catch (Exception ex)
            {
                Logger.Write("Settings saving failed: " + ex, Logger.MessageStatus.Warning);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Сохраняет лицензии в папку CustomSaveDir: содержимое каждой в свой файл license{N}.lic.
    /// </summary>
    public class SetLicensesAction
    {
        public string CustomSaveDir { get; set; }

        public List<ILicense> Licenses { get; set; }

        public bool Do()
        {
            try
            {
                Directory.CreateDirectory(CustomSaveDir);
                for (int i = 0; i < Licenses.Count; i++)
                {
                    string fileName = Path.Combine(CustomSaveDir, string.Format("license{0}.lic", i));
                    File.WriteAllBytes(fileName, Licenses[i].Content);
                    Logger.Write("Лицензия сохранена: " + fileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteE("Ошибка сохранения лицензий в " + CustomSaveDir + ": " + ex);
                return false;
            }
        }
    }
}

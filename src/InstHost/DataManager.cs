using System;
using System.IO;
using InstInterface;

namespace InstHost
{
    /// <summary>
    /// Данные пользователя продукта: папка DataDirectory и файл состояния данных в ней.
    /// Методы возвращают текст ошибки или пустую строку.
    /// </summary>
    public static class DataManager
    {
        public const string DataFileName = "data.info";

        /// <summary>Папка данных обрабатываемого продукта.</summary>
        public static string DataDirectory { get; set; }

        private static string DataFile
        {
            get { return Path.Combine(DataDirectory, DataFileName); }
        }

        /// <summary>Удаляет все данные продукта.</summary>
        public static string FullDataDelete(FilesOperationsControl control)
        {
            try
            {
                if (Directory.Exists(DataDirectory))
                {
                    control.OperationText = "Удаление данных " + DataDirectory;
                    Directory.Delete(DataDirectory, true);
                }
                Logger.Write("Data deleted: " + DataDirectory);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Write("Data deleting failed: " + ex, Logger.MessageStatus.Error);
                return ex.Message;
            }
        }

        /// <summary>Оставляет данные, отмечая их как данные удалённого продукта.</summary>
        public static string SetAsUninstalled()
        {
            return WriteState("Uninstalled");
        }

        /// <summary>Очищает данные перед полной установкой данных продукта (файл состояния остаётся).</summary>
        public static string CleanData(FilesOperationsControl control)
        {
            try
            {
                if (!Directory.Exists(DataDirectory))
                    return string.Empty;

                control.OperationText = "Очистка данных " + DataDirectory;
                foreach (string file in Directory.GetFiles(DataDirectory))
                    if (Path.GetFileName(file) != DataFileName)
                        File.Delete(file);
                foreach (string dir in Directory.GetDirectories(DataDirectory))
                    Directory.Delete(dir, true);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Write("Data cleaning failed: " + ex, Logger.MessageStatus.Error);
                return ex.Message;
            }
        }

        /// <summary>Записывает в файл состояния тип установленных данных.</summary>
        public static void WriteDataFile(ProductTypeEnum type)
        {
            WriteState(type.ToString());
        }

        private static string WriteState(string state)
        {
            try
            {
                Directory.CreateDirectory(DataDirectory);
                File.WriteAllText(DataFile, state);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Write("Data file writing failed: " + ex, Logger.MessageStatus.Error);
                return ex.Message;
            }
        }
    }

    /// <summary>
    /// Выбирает инструкцию с наибольшим типом продукта (данные выше компонента и программы).
    /// </summary>
    public class DataTypeComparer
    {
        public IProductInstallInstruction GetHighestType(System.Collections.Generic.IEnumerable<IProductInstallInstruction> instructions)
        {
            IProductInstallInstruction highest = null;
            foreach (IProductInstallInstruction instruction in instructions)
                if (highest == null || instruction.ProductType > highest.ProductType)
                    highest = instruction;
            return highest;
        }
    }
}

using System;
using System.IO;

namespace InstHost
{
    /// <summary>
    /// Пакет продукта: сборка LinkName + ".dll" рядом с программой, в которой лежит инструкция установки (IProductInstallInstruction).
    /// </summary>
    public static class AssemblyLoader
    {
        public const string LinkName = "InstProduct";

        /// <summary>
        /// Почему инструкция продукта не загружена.
        /// </summary>
        public static string LoadingErrors
        {
            get
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LinkName + ".dll");
                return File.Exists(file)
                    ? string.Format("Loading of product failed: no product installation instruction in '{0}'", file)
                    : string.Format("Loading of product failed: product package '{0}' not found", file);
            }
        }
    }
}

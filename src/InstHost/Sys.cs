using System;

namespace InstHost
{
    /// <summary>
    /// Подготовка упакованной программы: сборки, вложенные в ресурсы (DevExpress), загружаются через Program.CurrentDomain_AssemblyResolve.
    /// </summary>
    internal static class Sys
    {
        internal static void init_pack()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= Program.CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += Program.CurrentDomain_AssemblyResolve;
        }
    }
}

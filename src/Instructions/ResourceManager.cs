using System.IO;
using System.Reflection;

namespace Instructions
{
    /// <summary>
    /// Данные, вложенные в программу как ресурсы сборки (например, сжатые сборки, см. Program.CurrentDomain_AssemblyResolve).
    /// </summary>
    public static class ResourceManager
    {
        public static byte[] FromResource(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                if (stream == null)
                    return new byte[0];

                var data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }
    }
}

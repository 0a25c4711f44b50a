using System;

namespace InstInterface.Requirements
{
    /// <summary>
    /// Требование к версии Windows: не ниже заданной.
    /// </summary>
    public class MinOSVersionRequirement : ProductRequirement
    {
        public enum OSNamesEnum
        {
            WindowsXP,
            WindowsVista,
            Windows7,
            Windows8,
            Windows10
        }

        private static readonly Version[] Versions =
        {
            new Version(5, 1), new Version(6, 0), new Version(6, 1), new Version(6, 2), new Version(10, 0)
        };

        private static readonly string[] Names =
        {
            "Windows XP", "Windows Vista", "Windows 7", "Windows 8", "Windows 10"
        };

        public OSNamesEnum Version { get; set; }

        public override void Define()
        {
            OperatingSystem os = Environment.OSVersion;
            Name = string.Format("Требуется {0} или новее", Names[(int)Version]);
            IsAvailable = os.Platform == PlatformID.Win32NT && os.Version >= Versions[(int)Version];
        }
    }
}

using System.Collections.Generic;
using System.IO;

/// <summary>
/// Таблица строк установщика по номерам: каждому используемому номеру дан текст,
/// которого требует место вызова.
/// </summary>
internal class NumberedStrings
{
    internal static class Table
    {
        private static readonly string Separator = Path.DirectorySeparatorChar.ToString();

        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            { 534, "CyneRex" },
            { 780, Separator },
            { 868, "Tahoma" },
            { 1136, "Установка" },
            { 2458, Separator },
            { 5854, "Office 2013" },
            { 5868, "0%" },
            { 7992, "Command execution error.\r\n{0}" },
            { 8630, "skipButton" },
            { 8672, "testButton" },
            { 8734, "TestInstalledSoftwareControl" },
            { 9238, "dir" },
            { 11084, "Selected page changing to " },
            { 11112, "Final page reached" },
            { 11314, "Checking system requirements..." },
            { 11702, "The folder cannot be used for installation. {0}" },
            { 11772, "Install directory chosen: " },
            { 11828, "Shortcuts page done" },
            { 11868, "RunAfterInstall" },
            { 12152, "Component runs on default" },
            { 12206, "{0} support" },
            { 15018, Separator + Separator },
            { 23116, "Locale" },
            { 24216, "no such user" },
            { 24248, "user not found" },
            { 24276, "no such product" },
            { 24310, "this hardware is virtual pc" },
            { 24368, "can not delete hardware" },
            { 24418, "demo expired" },
            { 24446, "user exists" },
            { 24472, "no such hardware for this sale" },
            { 24536, "invalid hardware file received" },
            { 24600, "untrusted ip" },
            { 24628, "can not activate this hardware" },
            { 24692, "Unknown server error: {0}" },
            { 24744, "x2" },
            { 24752, "TestHash" },
            { 24772, "FIPS" },
            { 24784, @"System\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy" },
            { 24900, "Enabled" },
            { 24918, "MD5 is blocked by the FIPS policy of this computer. Turn the policy off and restart the installer." },
            { 25058, "FIPS policy" },
            { 25132, @"Software\{0}\{1}\{2}\{3}" },
            { 25184, "Checking product registration " },
            { 25246, "..." },
            { 25252, "TypeID" },
            { 25264, "BuildDate" },
            { 25286, "Version" },
            { 25304, "InstallDir" },
            { 25328, "Items" },
            { 25342, @"Software\{0}\{1}\{2}" },
            { 25386, @"Software\{0}\{1}" },
            { 25422, "{0}" + Separator + "{1}" },
            { 25440, "Product registration check failed: " },
            { 25482, "LastLicenseHelperStart" },
            { 25530, "Reading of the last licence helper start failed: " },
            { 25606, "Writing of the last licence helper start failed: " },
            { 25682, "Looking for installed products of " },
            { 25790, @"Software\" },
        };

        internal static string GetString(int id)
        {
            string text;
            return Strings.TryGetValue(id, out text) ? text : string.Empty;
        }
    }
}

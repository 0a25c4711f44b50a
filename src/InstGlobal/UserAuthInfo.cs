using Microsoft.Win32;
using InstGlobal.UserAuth;
using InstInterface;

namespace InstGlobal
{
    /// <summary>
    /// Хранит данные входа пользователя в HKCU\Software\{производитель}\{локаль}\{продукт}.
    /// </summary>
    public static class UserAuthInfo
    {
        private const string LoginValue = "Login";
        private const string PasswordHashValue = "PasswordHash";

        private static string KeyPath(string manufacturer, string locale, string name)
        {
            return string.Format(@"Software\{0}\{1}\{2}", manufacturer, locale, name);
        }

        public static User GetAuthInfoFromRegistry(string manufacturer, string locale, string name)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath(manufacturer, locale, name)))
                {
                    if (key == null || key.GetValue(LoginValue) == null)
                        return null;

                    return new User
                    {
                        Login = (string)key.GetValue(LoginValue),
                        PasswordHash = key.GetValue(PasswordHashValue) as string
                    };
                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteE("Ошибка чтения данных входа из реестра: " + ex);
                return null;
            }
        }

        public static bool StoreAuthInfoToRegistry(string manufacturer, string locale, string name, User user)
        {
            return StoreAuthInfoToRegistry(manufacturer, locale, name, user.Login, user.PasswordHash);
        }

        public static bool StoreAuthInfoToRegistry(string manufacturer, string locale, string name, string login, string passwordHash)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath(manufacturer, locale, name)))
                {
                    key.SetValue(LoginValue, login ?? string.Empty);
                    key.SetValue(PasswordHashValue, passwordHash ?? string.Empty);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Logger.WriteE("Ошибка записи данных входа в реестр: " + ex);
                return false;
            }
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstInterface;

namespace InstResources
{
    /// <summary>
    /// Тексты по ключам и встроенные в сборку файлы.
    /// </summary>
    public static class ResourcesProvider
    {
        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            { "_AddDemoSaleByAdmin", "Пробную лицензию выдаёт администратор. Войдите в личный кабинет." },
            { "_PleaseWaitAuthenticationString", "Подождите, идёт проверка данных входа..." },
            { "_UserAlreadyExists", "Такой пользователь уже зарегистрирован. Введите пароль." },
            { "_PleaseWaitCheckingLicense", "Подождите, идёт проверка лицензии..." },
            { "_InvalidAuthenticationDataNeedAuthentication", "Данные входа неверны, войдите заново." },
            { "_PleaseWaitSalesMineeteerFindsSale", "Подождите, идёт поиск продажи..." },
            { "_ErrorGettingProductLicense", "Ошибка при получении лицензии продукта." },
            { "_SelectSale", "Выберите продажу" },
            { "_DemoPropertyName", "DemoLicenseForDelete" },
            { "_PleaseWaitGettingProductLicense", "Подождите, идёт получение лицензии продукта..." },
            { "_PleaseWaitSavingProductLicense", "Подождите, идёт сохранение лицензии продукта..." },
            { "_ProxifierKeyIsEmpty", "Сервер не выдал ключ Proxifier." },
        };

        public static string GetString(string name)
        {
            string text;
            return Strings.TryGetValue(name, out text) ? text : name;
        }

        /// <summary>
        /// Содержимое встроенного ресурса, имя которого оканчивается на name; пустой массив, если такого нет.
        /// </summary>
        public static byte[] GetResource(string name)
        {
            Assembly assembly = typeof(ResourcesProvider).Assembly;
            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                if (!resourceName.EndsWith(name))
                    continue;

                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }

            Logger.WriteW("Встроенный ресурс не найден: " + name);
            return new byte[0];
        }
    }
}

namespace InstGlobal.UserAuth
{
    /// <summary>
    /// Пользователь личного кабинета: логин и пароль (или только хеш пароля, если пароль взят из реестра).
    /// </summary>
    public class User
    {
        private string _password;

        public string Login { get; set; }

        /// <summary>Логин, который видит пользователь (сервер может вернуть скрытый логин вида "(id)").</summary>
        public string VisibleLogin { get; set; }

        /// <summary>Пароль; при установке вычисляется его хеш.</summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                PasswordHash = string.IsNullOrEmpty(value) ? value : SupportLib.Utils.HashString(value);
            }
        }

        public string PasswordHash { get; set; }

        /// <summary>Известен только хеш пароля.</summary>
        public bool IsPasswordHash
        {
            get { return string.IsNullOrEmpty(_password) && !string.IsNullOrEmpty(PasswordHash); }
        }

        public bool IsZenvalorClub { get; set; }
    }
}

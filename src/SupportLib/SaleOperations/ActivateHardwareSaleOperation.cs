/*
 * Asks UserAreaFunctions to mark one hardware item as active for a sale, on behalf of a user, and
 * exposes this as an ISaleOperation with a fixed cost of 10. Callers set User, Sale and
 * HardwareValue first, then call Do. Do passes true as the status flag and keeps the service's
 * error code in ErrorCode.
 */
using InstGlobal;
using InstGlobal.UserAuth;

namespace SupportLib.SaleOperations
{
    public class ActivateHardwareSaleOperation : ISaleOperation
    {
        private User _user;
        private SaleDescription _sale;
        private ResultValue<HardwareDescription> _hardwareValue;
        private ErrCode _errorCode;

        public User User { get => _user; set => _user = value; }
        public SaleDescription Sale { get => _sale; set => _sale = value; }

        /// <summary>
        ///     Входной аргумент содержит информации об обрабатываемом оборудовании.
        ///     Экземпляр класса ResultValue только отображает значение объекта.
        ///     Выходной аргумент содержит актуальную информацию об активированном оборудовании.
        /// </summary>
        public ResultValue<HardwareDescription> HardwareValue { get => _hardwareValue; set => _hardwareValue = value; }

        public int Cost => 10;
        public ErrCode ErrorCode { get => _errorCode; private set => _errorCode = value; }

        public bool Do()
        {
            // User and HardwareValue must be set before this call, because it reads User.Login,
            // User.PasswordHash and HardwareValue.Value directly. The bool result is the service's
            // own answer.
            var res = UserAreaFunctions.Instance.SetHardwareActivateStatus(User.Login, User.PasswordHash, Sale, HardwareValue.Value, true, out ErrCode errCode);
            ErrorCode = errCode;
            return res;
        }

        public override string ToString()
        {
            // An unset HardwareValue gives an empty string here, while a wrapper with no value
            // prints NULL through ResultValue.ToString.
            return $"Hardware value: {(HardwareValue != null ? HardwareValue.ToString() : "")}.";
        }
    }
}

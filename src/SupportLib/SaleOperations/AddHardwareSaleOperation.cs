/*
 * Registers new hardware for a sale by calling UserAreaFunctions.AddHardware with the user's login
 * and password hash, a Base64 hardware file and a computer name. The constructor creates the
 * result wrapper once. Do fills that wrapper's Value with the returned description, records the
 * error code, and reports success. The operation costs 50.
 */
using InstGlobal;
using InstGlobal.UserAuth;

namespace SupportLib.SaleOperations
{
    public class AddHardwareSaleOperation : ISaleOperation
    {
        private readonly ResultValue<HardwareDescription> _hardware;
        private User _user;
        private SaleDescription _sale;
        
        private string _base64HardwareFile;
        private string _computerName;

        private ErrCode _errorCode;

        public User User { get => _user; set => _user = value; }
        public SaleDescription Sale { get => _sale; set => _sale = value; }
        public string Base64HardwareFile { get => _base64HardwareFile; set => _base64HardwareFile = value; }
        public string ComputerName { get => _computerName; set => _computerName = value; }
        public ResultValue<HardwareDescription> AddedHardware => _hardware;

        public int Cost => 50;
        public ErrCode ErrorCode { get => _errorCode; private set => _errorCode = value; }

        public bool Do()
        {
            // The readonly wrapper is reused, so calling Do again overwrites Value inside the same
            // AddedHardware object that callers may already hold.
            _hardware.Value = UserAreaFunctions.Instance.AddHardware(User.Login, User.PasswordHash, Sale,
                Base64HardwareFile, ComputerName, out ErrCode errCode);
            ErrorCode = errCode;
            // Success means a non-null description came back, whatever ErrorCode holds.
            return AddedHardware.Value != null;
        }

        public override string ToString()
        {
            return $"ComputerName: {ComputerName ?? ""}";
        }

        public AddHardwareSaleOperation()
        {
            _hardware = new ResultValue<HardwareDescription>();
        }
    }
}

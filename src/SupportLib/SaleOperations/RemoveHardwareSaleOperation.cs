/*
 * Removes one hardware item from a sale by passing the user's login, the password hash, the sale
 * and the unwrapped hardware value to UserAreaFunctions, and keeps the error code the call
 * reports. User, Sale and HardwareValue must be set before Do runs.
 */
using System;
using InstGlobal.UserAuth;
using InstResources;
using SupportLib;
using InstGlobal;

namespace SupportLib.SaleOperations
{
    public class RemoveHardwareSaleOperation : ISaleOperation
    {
        public User User
        { get; set; }

        public SaleDescription Sale
        { get; set; }

        public ResultValue<HardwareDescription> HardwareValue
        { get; set; }

        public int Cost { get { return 100; } }

        public ErrCode ErrorCode { get; private set; }

        public bool Do()
        {
            ErrCode error;
            bool ok = UserAreaFunctions.Instance.RemoveHardware(User.Login, User.PasswordHash, Sale, HardwareValue.Value, out error);
            // Each Do call overwrites ErrorCode, whether it succeeds or fails.
            ErrorCode = error;
            return ok;
        }

        public override string ToString()
        {
            // A null HardwareValue formats as an empty string in the localized phrase.
            return String.Format(MultiLang.ResourceFactory.Instance.GetTypedResourceString(Thesaurus.Phrase.RemoveHardwareOperation), HardwareValue != null ? HardwareValue.ToString() : "");
        }
    }
}

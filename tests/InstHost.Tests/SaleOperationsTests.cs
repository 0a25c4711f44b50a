using System;
using System.Reflection;
using InstGlobal.UserAuth;
using SupportLib;
using SupportLib.SaleOperations;
using Xunit;

namespace InstHost.Tests
{
    /// <summary>The hardware sale operations against the licence-server stand-in, and which operations a sale allows.</summary>
    public class SaleOperationsTests : IClassFixture<LicenseServerFixture>, IDisposable
    {
        private static readonly User User = new User { Login = "user@example.com", PasswordHash = "hash" };

        public SaleOperationsTests(LicenseServerFixture server)
        {
            AppSettings.Instance.LicenseServiceUrl = "http://127.0.0.1:" + LicenseServerFixture.Port;
            AppSettings.Instance.PackerKeyFile = server.KeyFile;
            var service = new WebServiceFunctions();
            service.Init("ru");
            typeof(UserAreaFunctions).GetField("webService", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(UserAreaFunctions.Instance, service);
        }

        public void Dispose()
        {
            AppSettings.Instance.LicenseServiceUrl = null;
            AppSettings.Instance.PackerKeyFile = null;
        }

        private static HardwareDescription Hardware(string id, bool activated, int age)
        {
            return new HardwareDescription { Id = id, IsActivated = activated, UsageDate = DateTime.Now.AddDays(-age), Base64FileContent = "aGlk" };
        }

        [Fact]
        public void EachSaleOperation_ReturnsTheRefusalAsItsError()
        {
            var sale = new SaleDescription { Id = "1" };
            var hardware = new ResultValue<HardwareDescription>(Hardware("7", false, 0));
            ISaleOperation[] operations =
            {
                new AddHardwareSaleOperation { User = User, Sale = sale, Base64HardwareFile = "aGlk", ComputerName = "pc" },
                new ActivateHardwareSaleOperation { User = User, Sale = sale, HardwareValue = hardware },
                new DeactivateHardwareSaleOperation { User = User, Sale = sale, HardwareValue = hardware },
                new RemoveHardwareSaleOperation { User = User, Sale = sale, HardwareValue = hardware }
            };
            ErrCode[] expected = { ErrCode.CannotActivateThisHardware, ErrCode.CannotActivateThisHardware, ErrCode.CannotActivateThisHardware, ErrCode.CanNotDeleteHardware };
            for (int i = 0; i < operations.Length; i++)
            {
                Assert.False(operations[i].Do());
                Assert.Equal(expected[i], operations[i].ErrorCode);
            }
        }

        [Fact]
        public void Accessibility_ActivatedHardwareNeedsNothing_FullSaleWithoutRemovalsIsRefused()
        {
            var sale = new SaleDescription { Id = "1", HardwareLimit = 1, ActivatedLimit = 1 };
            sale.HardwareList.Add(Hardware("7", true, 3));

            var same = new SaleHardwareAccessibility { Sale = sale, Hardware = Hardware("7", false, 0), User = User };
            same.DefineOperations();
            Assert.True(same.IsAvailable);
            Assert.Equal(0, same.Cost);

            var other = new SaleHardwareAccessibility { Sale = sale, Hardware = Hardware("8", false, 0), User = User };
            other.DefineOperations();
            Assert.False(other.IsAvailable);
            Assert.Equal(ErrCode.CanNotDeleteHardware, other.ErrorCode);
            Assert.Equal(int.MaxValue, other.Cost);
        }

        [Fact]
        public void Accessibility_NewHardwareReplacesTheOldestOne_AndStopsAtTheFirstRefusal()
        {
            var sale = new SaleDescription { Id = "1", HardwareLimit = 2, ActivatedLimit = 1, CountOfAvailableRemovals = 1 };
            sale.HardwareList.Add(Hardware("5", false, 1));
            sale.HardwareList.Add(Hardware("6", true, 9));

            var accessibility = new SaleHardwareAccessibility { Sale = sale, Hardware = Hardware("8", false, 0), User = User };
            accessibility.DefineOperations();
            Assert.True(accessibility.IsAvailable);
            Assert.Equal(100 + 50 + 10, accessibility.Cost);

            Assert.False(accessibility.ExecuteOperations());
            Assert.Equal(ErrCode.CanNotDeleteHardware, accessibility.ErrorCode);
        }
    }
}

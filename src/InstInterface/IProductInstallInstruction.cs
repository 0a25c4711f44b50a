using System.Collections.Generic;
using InstInterface.Requirements;

namespace InstInterface
{
    public enum ProductInstructionStatusEnum
    {
        None,
        Processing,
        Success,
        Failure,
        Linked,
        Install,
        UpdateFound,
        Updated,
        Uninstall,
        SelectedNone
    }

    public enum DistributionTypes
    {
        Box,
        Download
    }

    /// <summary>Что ставится: способ поставки продукта.</summary>
    public class ProductToInstall
    {
        public DistributionTypes DistributionType { get; set; }
    }

    /// <summary>Ярлык установленного продукта.</summary>
    public class ProductShortcut
    {
        public string Name { get; set; }
        public string Target { get; set; }
    }

    /// <summary>Установка продукта: привязка к уже установленной копии того же продукта.</summary>
    public interface IProductInstallation
    {
        void Link(string installDir);
    }

    /// <summary>
    /// Инструкция установки продукта, реализуется пакетом продукта и выполняется мастером установки.
    /// </summary>
    public interface IProductInstallInstruction
    {
        ProductDescription ProductDescription { get; }
        ProductDescription ProductInfo { get; }
        ProductDescription UpdatedProduct { get; set; }
        ProductInstructionStatusEnum Status { get; set; }
        ProductTypeEnum ProductType { get; }
        ProductToInstall ProductToInstall { get; }
        IProductInstallation Installation { get; }
        IProductInstallInstructionProcessor Processor { get; set; }
        bool OnlyUpdateOldVersion { get; }
        bool UninstallIsDeleteFromProgramFiles { get; set; }
        bool UninstallIsDeleteFromAppData { get; set; }
        List<ProductRequirement> Requirements { get; }
        List<ProductShortcut> ProductShortcuts { get; }
        List<ILicense> Licenses { get; }

        IEnumerable<ProductRequirement> GetRequirements();
        string GetCustomParam(string name);
        void AddCustomParam(string name, string value);
        object GetRunAfterProcess();
        object GetInstallOnAnotherProductRunInstruction();

        /// <summary>Ставит продукт в папку Processor.InstallPath, сообщая ход через Processor.</summary>
        void Install();

        /// <summary>Удаляет установленный продукт.</summary>
        void Uninstall();
    }

    /// <summary>
    /// Исполнитель инструкций: мастер установки, которому инструкция сообщает ход работы.
    /// </summary>
    public interface IProductInstallInstructionProcessor
    {
        string InstallPath { get; set; }
        bool IsAbortedByUser { get; set; }
        bool AbortPending { get; set; }
        void ReportProgress(string operationName, int progressState, bool writeToLog = true);
        void InstallProcessDone(bool isSuccess);
    }

    public interface ILicense
    {
        byte[] Content { get; set; }
    }
}

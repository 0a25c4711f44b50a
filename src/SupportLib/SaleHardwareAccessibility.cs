using System;
using System.Collections.Generic;
using SupportLib.SaleOperations;


namespace SupportLib
{
    /// <summary>
    /// Объект показывает что можно сделать с аппаратной лицензией для данной продажи.
    /// Возможно, что ничего нельзя.
    /// </summary>
    public class SaleHardwareAccessibility
    {
        private List<ISaleOperation> opers = new List<ISaleOperation>();
        private ResultValue<HardwareDescription> HardwareToActivate;

        private SaleDescription _Sale;
        private HardwareDescription _Hardware;
        private InstGlobal.UserAuth.User _User;
        private bool _IsAvailable;
        private string _ProductVersion;
        private ErrCode _ErrorCode;

        /// <summary>
        /// Продажа, связанная с этой аппаратной лицензией.
        /// </summary>
        public SaleDescription Sale
        {
            get { return _Sale; }
            set { _Sale = value; }
        }

        /// <summary>
        /// Оборудование, к которому привязывается лицензия.
        /// </summary>
        public HardwareDescription Hardware
        {
            get { return _Hardware; }
            set { _Hardware = value; }
        }

        /// <summary>
        /// Пользователь, производящий данную операцию.
        /// </summary>
        public InstGlobal.UserAuth.User User
        {
            get { return _User; }
            set { _User = value; }
        }

        /// <summary>
        /// Возвращает true в случае если существует возможность аппаратно привязать данную продажу к текущему рабочему месту. Возвращает false в случае если невозможно привязать данную продажу к текущему рабочему месту, а также в случае ошибки.
        /// </summary>
        public bool IsAvailable
        {
            get { return _IsAvailable; }
            set { _IsAvailable = value; }
        }

        /// <summary>
        /// Версия продукта.
        /// </summary>
        public string ProductVersion
        {
            get { return _ProductVersion; }
            set { _ProductVersion = value; }
        }

        /// <summary>
        /// Сколько всего нужно оплатить, чтобы привязать продажу к данному рабочему месту.
        /// </summary>
        public int Cost
        {
            get { return IsAvailable ? DotNet4Replacement.Linq.Sum(opers, item => item.Cost) : int.MaxValue; }
        }

        /// <summary>
        /// Содержит код ошибки при определении возможности привязки продажи к данному рабочему месту.
        /// </summary>
        public ErrCode ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        /// <summary>
        /// Определяет возможность привязать продажу к данному рабочему месту.
        /// </summary>
        public void DefineOperations()
        {
            HardwareDescription hardwareToRemove;
            ResultValue<HardwareDescription> addedValue;
            ResultValue<HardwareDescription> currentValue;
            List<HardwareDescription> currentHardwares;
            AddHardwareSaleOperation addHard;
            HardwareDescription oldestHardware;

            if (Sale == null)
            {
                throw new ArgumentNullException("Sale is null");
            }

            if (Hardware == null)
            {
                throw new ArgumentNullException("Hardware is null");
            }

            IsAvailable = false;
            opers.Clear();

            addedValue = null;
            hardwareToRemove = null;

            // оборудования нет в продаже, его нужно добавить
            if (!Sale.HardwareList.Contains(Hardware))
            {
                // добавить еще оборудование мы не можем, поэтому придется удалить имеющееся оборудование
                if (Sale.HardwareLimit == Sale.HardwareList.Count)
                {
                    if (Sale.CountOfAvailableRemovals == 0)
                    {
                        ErrorCode = ErrCode.CanNotDeleteHardware;
                        IsAvailable = false;

                        return;
                    }

                    if (Sale.HardwareList.Count > 1)
                    {
                        Sale.HardwareList.Sort((item1, item2) => item1.UsageDate.CompareTo(item2.UsageDate));
                    }

                    hardwareToRemove = Sale.HardwareList[0];

                    opers.Add(new RemoveHardwareSaleOperation() { HardwareValue = new ResultValue<HardwareDescription>(hardwareToRemove) });
                }

                addHard = new AddHardwareSaleOperation();
                addHard.Base64HardwareFile = Hardware.Base64FileContent;
                addHard.ComputerName = Environment.MachineName;
                opers.Add(addHard);

                addedValue = addHard.AddedHardware;
            }

            if (addedValue == null)
            {
                currentValue = new ResultValue<HardwareDescription>();

                currentValue.Value = Sale.HardwareList.Find(IsSameHardware);

                // оборудование уже активировано, делать ничего не нужно
                if (currentValue.Value.IsActivated)
                {
                    IsAvailable = true;

                    HardwareToActivate = currentValue;

                    return;
                }
            }
            else
            {
                currentValue = addedValue;
            }

            currentHardwares = Sale.HardwareList.FindAll(item => item.IsActivated);

            // достигнут лимит активаций, деактивируем самое старое оборудование
            if (currentHardwares.Count == Sale.ActivatedLimit)
            {
                if (currentHardwares.Count > 1)
                {
                    currentHardwares.Sort((item1, item2) => item1.UsageDate.CompareTo(item2.UsageDate));
                }

                oldestHardware = currentHardwares[0];

                if (hardwareToRemove != oldestHardware)
                {
                    opers.Add(new DeactivateHardwareSaleOperation() { HardwareValue = new ResultValue<HardwareDescription>(oldestHardware) });
                }
            }

            opers.Add(new ActivateHardwareSaleOperation() { HardwareValue = currentValue });

            IsAvailable = true;

            HardwareToActivate = currentValue;
        }

        /// <summary>
        /// Производит возможную операцию с пакетом. В случае ошибки, пакет возвращается в исходное состояние.
        /// </summary>
        /// <returns>True - если операция выполнена успешна. False - если операция завершилась с ошибкой.</returns>
        public bool ExecuteOperations()
        {
            bool result = true;

            ErrorCode = ErrCode.None;

            foreach (var item in opers)
            {
                item.User = User;

                item.Sale = Sale;

                InstInterface.Logger.Write(item.ToString());

                if (!item.Do())
                {
                    result = false;

                    ErrorCode = item.ErrorCode;

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Скачивает лицензии для данного варианта операции.
        /// </summary>
        /// <returns>Если лицензии для данного варианта отсутствуют, то возвращается null.</returns>
        public InstInterface.License GetLicensesForThisAccessibility()
        {
            if (!IsAvailable)
            {
                throw new ArgumentException("Hardware accessibility is not available");
            }

            if (HardwareToActivate.Value == null)
            {
                throw new ArgumentException("This accessibility variant has not new hardware to activate");
            }

            ErrCode ec;

            var result = UserAreaFunctions.Instance.DownloadLiscenseFiles(User.Login, User.PasswordHash, ProductVersion, Sale, HardwareToActivate.Value, out ec);

            ErrorCode = ec;

            return result;
        }

        public override string ToString()
        {
            return string.Format("Продажа ({0}) {1} {2}, {3}", Sale.ProductPackName, Sale.SaleDate, Sale.HardwareList.Count, Sale.HardwareLimit);
        }

        private bool IsSameHardware(HardwareDescription b)
        {
            return b.Id == Hardware.Id;
        }
    }
}

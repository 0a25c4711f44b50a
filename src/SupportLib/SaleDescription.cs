/*
 * Carries one sale's identifier, product pack, date and numeric limits, plus a hardware list that
 * callers edit in place.
 */
using System;
using System.Collections.Generic;

namespace SupportLib
{
    public class SaleDescription
    {
        private readonly List<HardwareDescription> hardwareList;

        public string Id { get; set; }
        public string ProductPackName { get; set; }
        public DateTime SaleDate { get; set; }
        public int HardwareLimit { get; set; }
        public int ActivatedLimit { get; set; }
        public int CountOfAvailableRemovals { get; set; }

        /// <summary>
        /// Exposes the constructor's list instance; callers change its contents, never the
        /// reference.
        /// </summary>
        public List<HardwareDescription> HardwareList { get { return hardwareList; } }

        public SaleDescription()
        {
            hardwareList = new List<HardwareDescription>();
        }
    }
}

/*
 * Holds one hardware record's identity, name, usage date, activation state and file content as
 * Base64 text; equality compares only Id.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SupportLib
{
    [DebuggerDisplay("Id = {Id}, Name = {Name}, IsActivated = {IsActivated}")]
    public class HardwareDescription : IEquatable<HardwareDescription>
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime UsageDate { get; set; }
        public bool IsActivated { get; set; }
        public string Base64FileContent { get; set; }

        /// <summary>
        /// Two records with the same Id are equal even when every other property differs.
        /// </summary>
        public bool Equals(HardwareDescription other)
        {
            return this.Id == other.Id;
        }

        public override string ToString()
        {
            return string.Format("Hardware: {0}, activated = {1}", Name ?? "", IsActivated);
        }
    }
}

/*
 * Holds one mutable value of type T, so a caller can keep a reference while an operation reads or
 * replaces the value.
 */
using System;
using System.Collections.Generic;

namespace SupportLib.SaleOperations
{
    public class ResultValue<T>
    {
        private T _value;

        public ResultValue()
        {
        }

        public ResultValue(T value)
        {
            Value = value;
        }

        public T Value { get => _value; set => _value = value; }

        public override string ToString()
        {
            var item = Value;
            // The default comparer also handles value types. For int, a stored 0 equals
            // default(T), so it prints NULL just as a null reference does.
            if (!EqualityComparer<T>.Default.Equals(item, default(T)))
            {
                return item.ToString();
            }

            return "NULL";
        }

    }
}

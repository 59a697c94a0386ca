/*
 * Numbers type kinds consecutively, from 0 for Byte to 17 for Object; every value is set
 * explicitly, so reordering the lines would not change any number.
 */
namespace MarkerMetro.Unity.WinLegacy.Reflection
{
    using System;

    public enum TypeCode
    {
        Byte = 0,
        Int16 = 1,
        Int32 = 2,
        Int64 = 3,
        SByte = 4,
        UInt16 = 5,
        UInt32 = 6,
        UInt64 = 7,
        Single = 8,
        Double = 9,
        Char = 10,
        Boolean = 11,
        String = 12,
        DateTime = 13,
        Decimal = 14,
        Empty = 15,
        DBNull = 16,
        Object = 17
    }
}

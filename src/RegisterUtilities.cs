using System;

namespace TeSysTUtilities
{
    static class RegisterUtilities
    {
        /// <summary>
        /// Returns the register with the bit at bitIndex set ('true') or cleared ('false').
        /// </summary>
        public static UInt16 SetBitValue(UInt16 register, UInt16 bitIndex, bool value)
        {
            UInt16 mask = (UInt16)(1 << bitIndex);
            return (UInt16)(value ? register | mask : register & ~mask);
        }
    }
}

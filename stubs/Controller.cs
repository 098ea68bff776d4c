// Stand-in for the motor controller at the other end of the link: a device, not rebuilt; it holds
// 16-bit registers, read and written by Modbus register address or by CANopen object and sub-index.
using System;
using System.Collections.Generic;

namespace DD.SysDev.Architecture
{
    public class Controller
    {
        public Dictionary<UInt16, UInt16> Registers { get; } = new Dictionary<UInt16, UInt16>();
        public bool Connected { get; private set; }

        public void Connect() => Connected = true;

        public void Disconnect() => Connected = false;

        /// <summary>
        /// Reads a register; 'false' when not connected or the register is not held.
        /// </summary>
        public bool ReadRegister(UInt16 address, ref UInt16 value)
        {
            if (!Connected || !Registers.TryGetValue(address, out UInt16 held))
                return false;
            value = held;
            return true;
        }

        /// <summary>
        /// Writes a register; 'false' when not connected or the register is not held.
        /// </summary>
        public bool WriteRegister(UInt16 address, UInt16 value)
        {
            if (!Connected || !Registers.ContainsKey(address))
                return false;
            Registers[address] = value;
            return true;
        }

        // Object 0x2000 + n, sub-index m + 1, is register n * 100 + m.
        private static UInt16 ToRegister(UInt16 index, byte subIndex) => (UInt16)((index - 0x2000) * 100 + subIndex - 1);

        public bool ReadObject(UInt16 index, byte subIndex, ref UInt16 value) => ReadRegister(ToRegister(index, subIndex), ref value);

        public bool WriteObject(UInt16 index, byte subIndex, UInt16 value) => WriteRegister(ToRegister(index, subIndex), value);
    }
}

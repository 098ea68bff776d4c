using System;
using DD.SysDev.Architecture;

namespace TeSysTUtilities
{
    /// <summary>
    /// Access to the controller's command register over one link.
    /// </summary>
    interface IReadWriteUtils
    {
        void ConnectToDevice();
        bool ReadFaultResetRegister(ref UInt16 value);
        bool WriteFaultResetRegister(UInt16 value);
        void DisconnectFromDevice();
    }

    /// <summary>
    /// Command register over a Modbus link: register 704.
    /// </summary>
    class ModbusReadWriteUtils(Controller controller) : IReadWriteUtils
    {
        private const UInt16 COMMAND_REGISTER = 704;

        public void ConnectToDevice() => controller.Connect();
        public bool ReadFaultResetRegister(ref UInt16 value) => controller.ReadRegister(COMMAND_REGISTER, ref value);
        public bool WriteFaultResetRegister(UInt16 value) => controller.WriteRegister(COMMAND_REGISTER, value);
        public void DisconnectFromDevice() => controller.Disconnect();
    }

    /// <summary>
    /// Command register over a CANopen link: object 0x2007, sub-index 0x05.
    /// </summary>
    class CanOpenReadWriteUtils(Controller controller) : IReadWriteUtils
    {
        private const UInt16 COMMAND_INDEX = 0x2007;
        private const byte COMMAND_SUBINDEX = 0x05;

        public void ConnectToDevice() => controller.Connect();
        public bool ReadFaultResetRegister(ref UInt16 value) => controller.ReadObject(COMMAND_INDEX, COMMAND_SUBINDEX, ref value);
        public bool WriteFaultResetRegister(UInt16 value) => controller.WriteObject(COMMAND_INDEX, COMMAND_SUBINDEX, value);
        public void DisconnectFromDevice() => controller.Disconnect();
    }

    static class ReadWriteUtilsInstantiator
    {
        /// <summary>
        /// Returns the utilities for the current link of the system device, or null when it has neither link.
        /// </summary>
        public static IReadWriteUtils CreateRelInstance(SystemDeviceBrick systemDevice) => systemDevice.CurrentLink switch
        {
            Link.Modbus => new ModbusReadWriteUtils(systemDevice.Controller),
            Link.CanOpen => new CanOpenReadWriteUtils(systemDevice.Controller),
            _ => null
        };
    }
}

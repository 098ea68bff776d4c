// The start: does the device framework's part (kernel, system device, Run) and runs FaultReset.
using System;
using System.Globalization;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using ResetFunctions;

// The link name is parsed ignoring case, so modbus works too. A missing or unknown name prints the
// usage and exits with 1.
if (args.Length == 0 || !Enum.TryParse(args[0], true, out Link link))
{
    Console.WriteLine("Usage: Modbus|CanOpen|None [command register value in hex]");
    return 1;
}
var kernel = new Kernel();
var systemDevice = new SystemDeviceBrick(kernel, link);
// The optional second argument is read as hex, so 0001 gives 1. Without it, the controller holds
// no register 704.
if (args.Length > 1)
    systemDevice.Controller.Registers[704] = UInt16.Parse(args[1], NumberStyles.HexNumber);
// The function gets only a plain DeviceBrick, so the system device must be registered on the same
// kernel under this path.
kernel.ElementsProvider.Add("TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", systemDevice);
Console.WriteLine(new FaultReset(new DeviceBrick(kernel)).Run());
// Prints the register after the run, for example 0x0009 after a confirmed reset of 0x0001.
Console.WriteLine(systemDevice.Controller.Registers.TryGetValue(704, out UInt16 command)
    ? $"0x{command:X4}" : "The controller holds no command register.");
return 0;

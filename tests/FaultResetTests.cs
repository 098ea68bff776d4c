/*
 * Runs FaultReset in each test against a fresh kernel, with an optional system device whose
 * controller may hold command register 704. Console input supplies the dialog answer, and console
 * output is captured. Each test then checks the result, the register, the report text or the
 * connection state. Xunit creates a new instance for each test, so the kernel and output fields
 * are not shared.
 */
using System;
using System.IO;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using ResetFunctions;
using TeSysTResources.Properties;
using TeSysTUtilities;
using Xunit;

public class FaultResetTests
{
    private readonly Kernel kernel = new Kernel();
    private string output;

    /// <summary>
    /// A null command leaves register 704 absent, so the controller refuses reads and writes of it.
    /// CANopen object 0x2007, sub-index 0x05, also maps there: (0x2007 - 0x2000) * 100 + 5 - 1 =
    /// 704.
    /// </summary>
    private Controller AddSystemDevice(Link link, UInt16? command)
    {
        var systemDevice = new SystemDeviceBrick(kernel, link);
        if (command.HasValue)
            systemDevice.Controller.Registers[704] = command.Value;
        kernel.ElementsProvider.Add("TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", systemDevice);
        return systemDevice.Controller;
    }

    // A console whose dialogs throw when they show the given text.
    private class FailingWriter(string failOn) : StringWriter
    {
        public override void WriteLine(string value)
        {
            // Only an exact match throws, so all other dialog lines are still written.
            if (value == failOn)
                throw new IOException();
            base.WriteLine(value);
        }
    }

    private bool Run(string answer, StringWriter writer = null)
    {
        writer ??= new StringWriter();
        Console.SetOut(writer);
        // The Yes_No dialog reads one line: y or yes confirms, and anything else declines.
        Console.SetIn(new StringReader(answer));
        bool result = new FaultReset(new DeviceBrick(kernel)).Run();
        output = writer.ToString();
        return result;
    }

    [Theory]
    [InlineData(Link.Modbus)]
    [InlineData(Link.CanOpen)]
    public void ConfirmedResetSetsTheBitAndDisconnects(Link link)
    {
        // Setting bit 3 of 0x0001 gives 0x0009.
        Controller controller = AddSystemDevice(link, 0x0001);
        Assert.True(Run("Y\n"));
        Assert.Equal(0x0009, controller.Registers[704]);
        Assert.Contains(Resources.ResourceManager.GetString("REPORT_COMMANDOK"), output);
        Assert.False(controller.Connected);
    }

    [Fact]
    public void DeclinedResetLeavesTheRegister()
    {
        Controller controller = AddSystemDevice(Link.Modbus, 0x0001);
        Assert.False(Run("n\n"));
        Assert.Equal(0x0001, controller.Registers[704]);
    }

    [Fact]
    public void RefusedWriteIsReported()
    {
        // With no register held, the write is refused even though the answer confirms.
        AddSystemDevice(Link.Modbus, null);
        Assert.False(Run("y\n"));
        Assert.Contains(Resources.ResourceManager.GetString("REPORT_COMMANDNOK"), output);
    }

    [Fact]
    public void FailedReportDisconnects()
    {
        Controller controller = AddSystemDevice(Link.Modbus, 0x0001);
        // The success report throws, and the run must still leave the controller disconnected.
        Assert.False(Run("y\n", new FailingWriter(Resources.ResourceManager.GetString("REPORT_COMMANDOK"))));
        Assert.False(controller.Connected);
    }

    [Fact]
    public void NoLinkFails()
    {
        // Link.None gets null utilities from the instantiator.
        AddSystemDevice(Link.None, 0x0001);
        Assert.False(Run("y\n"));
    }

    [Fact]
    public void NoSystemDeviceFails()
    {
        Assert.False(Run("y\n"));
    }

    [Fact]
    public void SetBitValueClearsTheBit()
    {
        // Clearing bit 3 of 0x0009 masks with ~0x0008, which gives 0x0001.
        Assert.Equal(0x0001, RegisterUtilities.SetBitValue(0x0009, 3, false));
    }
}

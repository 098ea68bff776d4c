// Stand-in for the device framework that loads and runs the function (ArchitectureLayer.*, DD.*):
// not the real framework, only the members that the project's code calls. Dialogs use the console.
using System;
using System.Collections.Generic;
using DD.FM;
using DD.SysDev.Architecture;

namespace ArchitectureLayer.Architecture
{
    public interface IArchitectureElement { }

    public abstract class FunctionService
    {
        protected string functionModelId;

        protected FunctionService(string serviceId, string functionalModelId, IArchitectureElement serviceOwner) { }

        public virtual bool BeforeRun(params object[] arguments) => true;

        protected abstract bool ExecuteFunction();

        /// <summary>
        /// Runs the function as the framework does: BeforeRun, then ExecuteFunction when BeforeRun says 'true'.
        /// </summary>
        public bool Run(params object[] arguments) => BeforeRun(arguments) && ExecuteFunction();
    }
}

namespace DD.FM
{
    public enum MsgIco { Question, Information, Error }
    public enum MsgStyle { Confirmation, Normal }
    public enum MsgBt { Ok, Yes_No, Yes, No }

    public class MsgConf
    {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            Buttons = buttons;
            Title = title;
        }

        public MsgBt Buttons { get; }
        public string Title { get; }
    }

    public class FunctionManager
    {
        /// <summary>
        /// Writes the title and messages; for Yes_No reads one line: y or yes gives Yes, anything else No.
        /// </summary>
        public MsgBt DisplayMessageDialogBox(MsgConf conf, List<string> messages)
        {
            Console.WriteLine(conf.Title);
            messages.ForEach(Console.WriteLine);
            if (conf.Buttons != MsgBt.Yes_No)
                return MsgBt.Ok;
            return Console.ReadLine()?.ToLowerInvariant() is "y" or "yes" ? MsgBt.Yes : MsgBt.No;
        }
    }
}

namespace DD.SysDev.Device
{
    public interface IDeviceBrick : ArchitectureLayer.Architecture.IArchitectureElement
    {
        Kernel Kernel { get; }
    }

    public class DeviceBrick(Kernel kernel) : IDeviceBrick
    {
        public Kernel Kernel => kernel;
        public FunctionManager FunctionManager { get; } = new FunctionManager();
    }
}

namespace DD.SysDev.Architecture
{
    public class Kernel
    {
        public ElementsProvider ElementsProvider { get; } = new ElementsProvider();
    }

    public class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void Add(string path, object element) => elements.Add(path, element);

        /// <summary>
        /// Returns the element added under the path; throws when there is none.
        /// </summary>
        public T GetElement<T>(string path) => (T)elements[path];
    }

    public enum Link { None, Modbus, CanOpen }

    /// <summary>
    /// The device itself, with the link it is currently reached through and the controller at its other end.
    /// </summary>
    public class SystemDeviceBrick(Kernel kernel, Link currentLink) : DD.SysDev.Device.DeviceBrick(kernel)
    {
        public Link CurrentLink => currentLink;
        public Controller Controller { get; } = new Controller();
    }
}

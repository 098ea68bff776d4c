using System;
using System.Threading;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DD.FM;
using DD.SysDev.Device;
using DD.SysDev.Architecture;
using TeSysTResources.Properties;
using TeSysTUtilities;

namespace ResetFunctions
{

    /// <summary>
    /// Class managing "FaultReset" function.
    /// </summary>
    class FaultReset : FunctionService
    {
        //--- Private constants ----------------------------------------------------
        private const string _ServiceId = "FaultReset";
        private const string _functionalModelId = "FaultReset";

        // ID of function FF
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        // Path of the SystemDevice element
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        // Fault reset command
        private const UInt16 faultResetCommand = 8;

        // Index of the fault reset bit in the register
        private const UInt16 faultResetBitIndex = 3;
        //--- Private fields -------------------------------------------------------
        /// <summary>
        /// The <see cref="DeviceBrick"/> which provides this function.
        /// </summary>
        private readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// Value of function execution result
        /// </summary>
        private bool m_bResult = false;
        //--- Public methods -------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="FaultReset"/> class.
        /// </summary>
        /// <param name="serviceOwner">The element which provides this function.</param>
        public FaultReset(IArchitectureElement serviceOwner)
           : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // The owner must implement IDeviceBrick, otherwise this cast throws while the service
            // is being built.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = _functionalModelId;
        }


        /// <summary>
        ///  Executes tasks to do before the Run services.
        ///  The method does nothing.
        /// </summary>
        /// <param name="arguments">Arguments are not used.</param>
        /// <returns>Always 'true'.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }

        //--- Private methods ------------------------------------------------------
        /// <summary>
        ///  Performs function execution.
        ///  The method asks the user to confirm, then writes the fault reset command to the device.
        /// </summary>
        /// <returns>'false' if the user cancels, the device cannot be reached or an error occurs; otherwise 'true'.</returns>
        protected override bool ExecuteFunction()
        {
            // The result is reset on every run, so a failure from an earlier call does not carry
            // over.
            m_bResult = true;
            IReadWriteUtils readWriteUtils = null;
            try
            {
                // Retrieving of SystemDevice element
                SystemDeviceBrick sd = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                // All three dialogs use the same MENUID_RESETFAULT title, and only the icon, style
                // and buttons differ.
                MsgConf titleConf = new MsgConf(MsgIco.Question, MsgStyle.Confirmation, MsgBt.Yes_No,
                    Resources.ResourceManager.GetString("MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                // Initialization of trace message
                List<string> messageList = new List<string>();

                // The user is asked to confirm the reset
                messageList.Add(Resources.ResourceManager.GetString("ASK_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                // Only an explicit "No" cancels the reset. Any other button returned by the dialog
                // lets the reset go ahead.
                if (sd.FunctionManager.DisplayMessageDialogBox(titleConf, messageList) == MsgBt.No)
                {
                    return false;
                }


                // This is created from the SystemDevice element, so the Modbus or CanOpen link is
                // chosen from that element's current link, not from the owner brick.
                readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(sd);

                // No connection has been opened at this point, so returning here needs no
                // disconnection.
                if (readWriteUtils == null) 
                {    
                return false;
                }


                // Create a Modbus or a CanOpen connection depending on the current link used for the device 
                readWriteUtils.ConnectToDevice();

                // Retrieving of the fault reset command
                UInt16 faultResetRegister = 0;
                // The register is read first so that setting one bit keeps the other bits of the
                // command register at the values the device reports. For example, a read of 0x0001
                // becomes 0x0009 after the write.
                readWriteUtils.ReadFaultResetRegister(ref faultResetRegister);

                // Setting the fault reset bit of the register.
                faultResetRegister = RegisterUtilities.SetBitValue(faultResetRegister, faultResetBitIndex, true);

                // Writing the command to execute fault reset
                if (readWriteUtils.WriteFaultResetRegister(faultResetRegister))
                {
                    // The message list is rebuilt here so the confirmation question is not shown
                    // again with the report.
                    titleConf = new MsgConf(MsgIco.Information, MsgStyle.Normal, MsgBt.Ok,
                        Resources.ResourceManager.GetString("MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                    // Initialization of trace message
                    messageList = new List<string>();

                    // If the write operation succeeded, the user is warned about it
                    messageList.Add(Resources.ResourceManager.GetString("REPORT_COMMANDOK", Thread.CurrentThread.CurrentUICulture));

                    sd.FunctionManager.DisplayMessageDialogBox(titleConf, messageList);
                }
                else  // If a problem occured in the write operation, the user is advised about it
                {
                    titleConf = new MsgConf(MsgIco.Error, MsgStyle.Normal, MsgBt.Ok,
                        Resources.ResourceManager.GetString("MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                    // Initialization of trace message
                    messageList = new List<string>();

                    // The user is warned that the write operation failed
                    messageList.Add(Resources.ResourceManager.GetString("REPORT_COMMANDNOK", Thread.CurrentThread.CurrentUICulture));

                    sd.FunctionManager.DisplayMessageDialogBox(titleConf, messageList);
                    m_bResult = false;
                }

                // Disconnection from the device
                readWriteUtils.DisconnectFromDevice();

                // This point is reached after either dialog: 'false' when the write failed.
                return m_bResult;
            }
            catch (Exception)
            {
                // Any exception thrown by the lookup, the dialogs or the device access ends the
                // function with 'false', and a connection already opened is closed.
                readWriteUtils?.DisconnectFromDevice();
                m_bResult = false;
            }
            return m_bResult;
        }
    }
}

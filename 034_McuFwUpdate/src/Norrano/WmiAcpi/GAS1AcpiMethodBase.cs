/*
 * Serves as the base for calling methods of the WMI class GSA1_ACPIMethod in root\WMI. A derived
 * constructor finds the class instance with RetrieveInstanceName, stores it in InstanceName and
 * may read Capability. Each helper then binds a ManagementObject by the path
 * Class.InstanceName='name' and invokes a named method. Read helpers return the method's "Value"
 * out-parameter, some after setting a "port" input; update helpers set inputs and ignore the
 * result. Every helper does nothing when InstanceName or the method name is empty or whitespace,
 * and WMI errors reach the caller unchanged.
 */
using System;
using System.Management;

namespace Norrano.WmiAcpi
{
    /// <summary>
    /// IsSupported has to be set by a derived class, because the update helpers return early while
    /// it is false.
    /// </summary>
    public abstract class GAS1AcpiMethodBase
    {
        #region Constant Definition

        protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;

        #endregion

        #region Members

        /// <summary>
        /// Owned by this object: Dispose(true) disposes it when it is non-null.
        /// </summary>
        protected ManagementEventWatcher m_biosEventWatcher;

        #endregion

        #region Constructors

        /// <summary>
        /// The defaults point at root\WMI and the GSA1_ACPIMethod class. InstanceName starts empty,
        /// so every helper does nothing until a derived constructor sets it.
        /// </summary>
        public GAS1AcpiMethodBase()
        {
            WmiNamespace = @"root\WMI";
            ManagementPath = @"GSA1_ACPIMethod";
            InstanceName = String.Empty;
            Capability = 0;
            IsSupported = false;
            IsDisposed = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// WMI namespace
        /// </summary>
        public string WmiNamespace { get; protected set; }

        /// <summary>
        /// Management path
        /// </summary>
        public string ManagementPath { get; protected set; }

        /// <summary>
        /// WMI InstanceName
        /// </summary>
        public string InstanceName { get; protected set; }

        /// <summary>
        /// FW capability
        /// </summary>
        public uint Capability { get; protected set; }

        /// <summary>
        /// Determined whether the function is supported.
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Determined whether this object is disposed.
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion

        #region Public Method

        /// <summary>
        /// Disposes managed resources and suppresses finalization. A second call does nothing,
        /// because IsDisposed is already true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected/Private Method

        /// <summary>
        /// Managed members are released only when disposing is true. IsDisposed is set in both
        /// cases, so the body runs once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed == false)
            {
                if (disposing == true)
                {
                    if (m_biosEventWatcher != null)
                    {
                        m_biosEventWatcher.Dispose();
                    }
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Queries every instance of the class and keeps the last one's Active flag and
        /// InstanceName, so with several instances only the final one is used. Each instance's
        /// properties are written to the console. Any exception, including one from a null
        /// property, resets both outputs to false and empty.
        /// </summary>
        protected void RetrieveInstanceName(out bool pbActive, out string pInstanceName)
        {
            pbActive = false;
            pInstanceName = String.Empty;

            try
            {
                ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(
                    WmiNamespace, String.Format("SELECT * FROM {0}", ManagementPath));
                foreach (ManagementObject wmi_HS in mgmtObjSearcher.Get())
                {
                    Console.WriteLine(@"-----------------------------------");
                    Console.WriteLine(@"{0} instance", ManagementPath);
                    Console.WriteLine(@"-----------------------------------");
                    Console.WriteLine(@"Active: {0}", wmi_HS["Active"]);
                    Console.WriteLine(@"InstanceName: {0}", wmi_HS["InstanceName"]);

                    // Active is parsed from its text form; anything other than "True" or "False",
                    // ignoring case, leaves it false.
                    if (false == Boolean.TryParse(wmi_HS["Active"].ToString(), out pbActive))
                    {
                        pbActive = false;
                    }

                    pInstanceName = wmi_HS["InstanceName"].ToString();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                pbActive = false;
                pInstanceName = String.Empty;
            }
        }

        /// <summary>
        /// Calls GsaGetCapabilityD0. Unlike the other helpers, it swallows every exception and
        /// reports 0.
        /// </summary>
        protected void RetrieveCapability(out uint pCapability)
        {
            try
            {
                this.RetrieveDataFromBios("GsaGetCapabilityD0", out pCapability);
            }
            catch
            {
                pCapability = 0;
                return;
            }
        }

        /// <summary>
        /// Invokes a method with no inputs and returns its Value out-parameter as 32 bits.
        /// Convert.ToUInt32 gives 0 for a null Value and throws OverflowException above
        /// uint.MaxValue.
        /// </summary>
        protected void RetrieveDataFromBios(string methodName, out uint pResultData)
        {
            pResultData = 0;
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                outParams = mo.InvokeMethod(methodName, null, null);

                //
                // Convert 64-bit to 32-bit data.
                //
                pResultData = Convert.ToUInt32(outParams["Value"]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same as RetrieveDataFromBios, but it first fetches the method's input parameters and
        /// sets "port".
        /// </summary>
        protected void RetrieveDataFromBios_PORT(string methodName, uint PortNum, out uint pResultData)
        {
            pResultData = 0;
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["port"] = PortNum;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);
                //
                // Convert 64-bit to 32-bit data.
                //
                pResultData = Convert.ToUInt32(outParams["Value"]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// String variant: Value goes through Convert.ToString, so a null Value gives an empty
        /// string. The early returns set pResultData to "" because it has no default before them.
        /// </summary>
        protected void RetrieveDataFromBios_PORT1(string methodName, uint PortNum, out string pResultData)
        {
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                pResultData = "";
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                pResultData = "";
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["port"] = PortNum;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);

                pResultData = Convert.ToString(outParams["Value"]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same inputs, conversion and guards as RetrieveDataFromBios_PORT.
        /// </summary>
        protected void RetrieveDataFromBios_PORT2(string methodName, uint PortNum, out uint pResultData)
        {
            pResultData = 0;
            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["port"] = PortNum;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);
                //
                // Convert 64-bit to 32-bit data.
                //
                pResultData = Convert.ToUInt32(outParams["Value"]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes newData as the "Value" input. Unlike the read helpers, it first returns silently
        /// when IsSupported is false, and the method's out-parameters are discarded.
        /// </summary>
        protected void UpdateDataToBios(string methodName, uint newData)
        {
            if (!this.IsSupported) return;

            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["Value"] = newData;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets both "port" and "Value" before invoking. The same three guards apply, and any WMI
        /// failure is rethrown.
        /// </summary>
        protected void UpdateDataToBios_PORT(string methodName, uint PortNum, uint newData)
        {
            if (!this.IsSupported) return;

            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["port"] = PortNum;
                inParams["Value"] = newData;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Invokes a method with only a "port" input, under the same three guards, and discards its
        /// result.
        /// </summary>
        protected void UpdateDataToBios_PORT1(string methodName, uint PortNum)
        {
            if (!this.IsSupported) return;

            if (String.IsNullOrEmpty(this.InstanceName) | String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName) | String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams, outParams;
            string objectPath;

            objectPath = String.Format("{0}.InstanceName='{1}'", ManagementPath, this.InstanceName);

            try
            {
                ManagementObject mo = new ManagementObject(WmiNamespace, objectPath, null);
                //
                // Obtain in-parameters for the method
                //
                inParams = mo.GetMethodParameters(methodName);
                //
                // Add the input parameters.
                //
                inParams["port"] = PortNum;
                //
                // Execute the method and obtain the return values
                //
                outParams = mo.InvokeMethod(methodName, inParams, null);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}

namespace ucNotebook.Service
{
    using System;
    using System.Management;

    /// <summary>
    /// Firmware and system queries over WMI. Most calls use the GB_WMIACPI_Get and GB_WMIACPI_Set
    /// classes in root\WMI and act only on the first instance found.
    /// </summary>
    public static class GccWmiTool
    {
        /// <summary>
        /// Returns the named property of the first matching instance, or an empty string when the
        /// query finds none. A null property gives null, and a non-string value throws.
        /// </summary>
        public static string GetModelName(string querystring, string itemstring)
        {
            ManagementScope oMs = new ManagementScope("\\\\.\\ROOT\\cimv2");
            ObjectQuery oQuery = new ObjectQuery(querystring);
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            ManagementObjectCollection oReturnCollection = oSearcher.Get();
            ManagementObjectCollection.ManagementObjectEnumerator oItem = oReturnCollection.GetEnumerator();
            while (oItem.MoveNext())
            {
                ManagementObject oInstance = (ManagementObject)oItem.Current;
                return (string)oInstance[itemstring];
            }
            return "";
        }
        /// <summary>
        /// Returns -1 when the call fails or no instance exists. Otherwise returns the Data byte
        /// widened to int.
        /// </summary>
        public static int GetKbPowerSwitch()
        {
            int ret = -1;
            try
            {
                ConnectionOptions Options = new ConnectionOptions();
                Options.EnablePrivileges = true;
                Options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope("root\\WMI", Options);
                ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
                ManagementBaseObject inParams = managementClass.GetMethodParameters("getKBSetting");
                foreach (ManagementObject managementObject in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)managementObject.InvokeMethod("getKBSetting", inParams, (InvokeMethodOptions)null);
                    ret = (Byte)outParams["Data"];
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// When several processors are reported, the last one's name is kept. Returns an empty
        /// string on any failure.
        /// </summary>
        public static string getCpuInfo()
        {
			string CpuName = System.String.Empty;
			try
			{
				String strIP = "localhost";
				ManagementScope scope = new ManagementScope(String.Format("\\\\{0}\\root\\CIMV2", strIP), null);
				scope.Connect();
				ObjectQuery queryString = new ObjectQuery("SELECT * FROM Win32_Processor");
				// The timeout is TimeSpan.MaxValue, so a stalled WMI provider can block this call
				// indefinitely.
				EnumerationOptions searchOptions = new EnumerationOptions(null, TimeSpan.MaxValue, 1, true, false, true, true, false, true, true);
				ManagementObjectSearcher search = new ManagementObjectSearcher(scope, queryString, searchOptions);
				ManagementObjectCollection moc = search.Get();
				foreach (ManagementObject mo in moc)
				{
					CpuName = mo["Name"].ToString();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return CpuName;
		}

		/// <summary>
		/// Multiplies the first byte by 256 and adds the second. On little-endian Windows this
		/// reverses the byte order: 0x1405 gives bytes {0x05, 0x14}, and 5*256+20 gives "1300".
		/// </summary>
		private static string GetBytesInt16(UInt16 argument)
		{
			Byte[] bytearr = BitConverter.GetBytes(argument);
			return (bytearr[0] * 16 * 16 + bytearr[1]).ToString();
		}

		public static string GpuInfo = string.Empty;

		/// <summary>
		/// Only fans 1 to 4 map to a firmware method. Returns an empty string on any failure.
		/// </summary>
		public static string GetFanSpeed(int fan)
		{
			string fanSpeedMbKey = null;
			string fanSpeedRet = string.Empty;
			switch (fan)
			{
				case 1:
					fanSpeedMbKey = "getRpm1";
					break;
				case 2:
					fanSpeedMbKey = "getRpm2";
					break;
				case 3:
					fanSpeedMbKey = "getRpm3";
					break;
				case 4:
					fanSpeedMbKey = "getRpm4";
					break;
			}
			try
			{
				ConnectionOptions Options = new ConnectionOptions();
				Options.EnablePrivileges = true;
				Options.Impersonation = ImpersonationLevel.Impersonate;
				ManagementScope scope = new ManagementScope("root\\WMI", Options);
				ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Get");
				ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
				ManagementBaseObject inParams = managementClass.GetMethodParameters(fanSpeedMbKey);
				foreach (ManagementObject managementObject in managementClass.GetInstances())
				{
					 ManagementBaseObject outParams = (ManagementBaseObject)managementObject.InvokeMethod(fanSpeedMbKey, inParams, (InvokeMethodOptions)null);
					// Data must be boxed as UInt16, because unboxing to any other type throws and
					// the empty result is kept.
					fanSpeedRet = GetBytesInt16((UInt16)outParams["Data"]);
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return fanSpeedRet;
		}

		/// <summary>
		/// Returns 0 both on failure and when no instance exists, so a real 0 reading can't be told
		/// apart.
		/// </summary>
		public static int getGpu1Temperature()
		{
			try
			{
				ConnectionOptions Options = new ConnectionOptions();
				Options.EnablePrivileges = true;
				Options.Impersonation = ImpersonationLevel.Impersonate;
				ManagementScope scope = new ManagementScope("root\\WMI", Options);
				ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Get");
				ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
				ManagementBaseObject inParams = managementClass.GetMethodParameters("getGpuTemp1");
				int retValue = 0;
				foreach (ManagementObject managementObject in managementClass.GetInstances())
				{
					 ManagementBaseObject outParams = (ManagementBaseObject)managementObject.InvokeMethod("getGpuTemp1", inParams, (InvokeMethodOptions)null);
					retValue = (UInt16)outParams["Data"];
					break;
				}
				return retValue;

			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return 0;
		}

		/// <summary>
		/// Returns 0 on failure or when no instance exists, the same as a zero reading.
		/// </summary>
		public static int getCpuTemperature()
		{
			try
			{
				ConnectionOptions Options = new ConnectionOptions();
				Options.EnablePrivileges = true;
				Options.Impersonation = ImpersonationLevel.Impersonate;
				ManagementScope scope = new ManagementScope("root\\WMI", Options);
				ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Get");
				ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
				ManagementBaseObject inParams = managementClass.GetMethodParameters("getCpuTemp");
				int retValue = 0;
				foreach (ManagementObject managementObject in managementClass.GetInstances())
				{
					 ManagementBaseObject outParams = (ManagementBaseObject)managementObject.InvokeMethod("getCpuTemp", inParams, (InvokeMethodOptions)null);
                    retValue = (UInt16)outParams["Data"];
					break;
				}
				return retValue;

			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return 0;
		}

		/// <summary>
		/// Writes one fan-curve point through GB_WMIACPI_Set. Returns true even when no instance
		/// exists; only an exception gives false.
		/// </summary>
		public static bool setFanLevel_Wmi(byte Index, byte Temperture, byte Value)
		{
			try
			{
				ConnectionOptions Options = new ConnectionOptions();
				Options.EnablePrivileges = true;
				Options.Impersonation = ImpersonationLevel.Impersonate;
				ManagementScope scope = new ManagementScope("root\\WMI", Options);
				ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Set");
				ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
				ManagementBaseObject inParams = managementClass.GetMethodParameters("SetFanIndexValue");
				inParams["Index"] = Index;
				inParams["Temperture"] = Temperture;
				inParams["Value"] = Value;
				
				foreach (ManagementObject managementObject in managementClass.GetInstances())
				{
					managementObject.InvokeMethod("SetFanIndexValue", inParams, null);
					break;
				}
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				return false;
			}
		}

        /// <summary>
        /// Unboxing requires Data to be a boxed uint. Any other boxed type throws and 0 is
        /// returned.
        /// </summary>
        public static uint getKBSetting()
        {
            try
            {
                ConnectionOptions Options = new ConnectionOptions();
                Options.EnablePrivileges = true;
                Options.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope scope = new ManagementScope("root\\WMI", Options);
                ManagementPath managementPath = new ManagementPath("GB_WMIACPI_Get");
                ManagementClass managementClass = new ManagementClass(scope, managementPath, null);
                ManagementBaseObject inParams = managementClass.GetMethodParameters("getKBSetting");
                uint retValue = 0;
                foreach (ManagementObject managementObject in managementClass.GetInstances())
                {
                    ManagementBaseObject outParams = (ManagementBaseObject)managementObject.InvokeMethod("getKBSetting", inParams, (InvokeMethodOptions)null);
                    retValue = (uint)outParams["Data"];
                    break;
                }
                return retValue;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return 0;
        }
    }
}

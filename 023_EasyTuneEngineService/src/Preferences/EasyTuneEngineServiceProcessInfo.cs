using System;
using System.Runtime.ExceptionServices;


namespace EasyTuneEngineService.Preferences
{
	/// <summary>
	/// As a MarshalByRefObject, instances are passed across remoting by reference, so
	/// [Serializable] has no effect on how they are marshaled.
	/// </summary>
	[Serializable]
	internal class EasyTuneEngineServiceProcessInfo : MarshalByRefObject
	{
		public EasyTuneEngineServiceProcessInfo()
		{ }
	}

	/// <summary>
	/// The settings of Windows Service.
	/// </summary>
	internal class ServicePreferences
	{
		/// <summary>
		/// The new base key for the Preferences of Product.
		/// </summary>
		private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "EasyTuneEngineService";
		private const string REG_VALUE_NAME_DELAY_ON_START = "DelayOnStart";

		/// <summary>
		/// Null only if InitObjects failed before creating it; every public method checks for null
		/// and then does nothing.
		/// </summary>
		private Norrano.WinRegistry.RegistryKeyHandle m_registryKeyManager = null;

		#region 构造函数

		/// <summary>
		/// 构造函数.
		/// </summary>
		public ServicePreferences()
		{
			// The root folder name is used as the product name passed to the service key path
			// lookup.
			InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
		}

		#endregion

		#region	Public Members

		/// <summary>
		/// The name of product.
		/// </summary>
		public string ProductName { get; protected set; }

		/// <summary>
		/// The hive of subkey.
		/// </summary>
		public Microsoft.Win32.RegistryHive BaseKey { get; protected set; }

		/// <summary>
		/// The subkey for the preferences of the product.
		/// </summary>
		public string Subkey { get; protected set; }

		#endregion

		#region	Public Methods

		/// <summary>
		/// Enable/Disable delay on start.
		/// </summary>
		/// <param name="bEnableDelay">Enable or disable?</param>
		public void EnableDelayOnStart(bool bEnableDelay)
		{
			uint dwValue = 0;

			if (m_registryKeyManager == null)
			{
				return;
			}

			// The subkey is never created here, so if it is missing the setting is silently not
			// saved.
			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return;
			}

			if (bEnableDelay)
			{
				dwValue = (uint)1;
			}
			else
			{
				dwValue = (uint)0;
			}

			// Written as a DWORD value, 1 for enabled and 0 for disabled.
			m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, ServicePreferences.REG_VALUE_NAME_DELAY_ON_START, dwValue);
		}

		/// <summary>
		/// Is enabled delay on start?
		/// </summary>
		/// <returns>true: Enabled.</returns>
		public bool IsEnableDelayOnStart()
		{
			bool bIsEnable = false;
			uint dwValue = (uint)0;

			if (m_registryKeyManager == null)
			{
				return bIsEnable;
			}

			if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
			{
				return bIsEnable;
			}

			// A missing value reads as disabled, which matches writing 0.
			if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, ServicePreferences.REG_VALUE_NAME_DELAY_ON_START))
			{
				return bIsEnable;
			}

			m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, REG_VALUE_NAME_DELAY_ON_START, out dwValue);
			// Only exactly 1 counts as enabled; any other stored number reads as disabled.
			bIsEnable = (dwValue == 1);

			return bIsEnable;
		}

		#endregion

		#region	Implemental Methods

		/// <summary>
		/// 初始化对象.
		/// </summary>
		/// <param name="productName">The name of product.</param>
		/// <exception cref="NullReferenceException">Is null.</exception>
		private void InitObjects(string productName)
		{
			try
			{
				if (m_registryKeyManager == null)
				{
					m_registryKeyManager = new Norrano.WinRegistry.RegistryKeyHandle();
				}

				// HKEY_LOCAL_MACHINE needs administrator rights to write, so EnableDelayOnStart
				// works only from an elevated process such as the service itself.
				BaseKey = Microsoft.Win32.RegistryHive.LocalMachine;
				ProductName = productName;

				string strSubkey = "";
				Norrano.WinRegistry.RegistryServiceKeyPath.Get(productName, out strSubkey);
				Subkey = strSubkey;

				// The result is ignored; the methods check the subkey again on every call.
				m_registryKeyManager.IsSubkeyExist(BaseKey, strSubkey);
			}
			catch
			{
				throw;
			}
		}

		#endregion
	}
}

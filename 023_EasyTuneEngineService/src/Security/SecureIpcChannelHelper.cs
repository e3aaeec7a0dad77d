using System.Collections.Generic;
using System.Security.Principal;


namespace EasyTuneEngineService.Security
{
	/// <summary>
	/// Configuration & validation for Named Pipe IPC with ACLs.
	/// 
	/// Security Features:
	/// 1. Restricts IPC to authorized local users only
	/// 2. Checks the current user's identity via Windows security tokens
	/// </summary>
	public static class SecureIpcChannelHelper
	{
		/// <summary>
		/// Create secure IpcChannel properties with ACL restrictions for Administrators only.
		/// This prevents non-administrative users from connecting to the service's Named Pipes.
		/// </summary>
		public static Dictionary<string, string> CreateSecureChannelProperties(string portName)
		{
			// Keys match the property names the .NET Remoting IPC channel reads; the caller passes
			// this dictionary to the channel constructor.
			var properties = new Dictionary<string, string>();

			//获得 Administrators 组的 SID,  Well-Known SID.
			var administratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
			// Translation gives the localized group name, so the lookup works on non-English
			// Windows where the group is not called "Administrators".
			var administratorsName = administratorsSid.Translate(typeof(NTAccount)) as NTAccount;


			// Set portName to the pipe name.
			properties["portName"] = portName;

			// DisplayName and name identifies the channel.
			properties["name"] = "ipc";

			// 只允许 Administrators 组中的用户通过 IPC Named Pipe 连接到此服务.
			properties["authorizedGroup"] = administratorsName.Value;

			return properties;
		}

		/// <summary>
		/// Create channel properties with custom ACL for specific authorized users.
		/// Use this to grant access to other trusted applications if needed.
		/// </summary>
		public static Dictionary<string, string> CreateChannelPropertiesWithCustomAcl(
			string portName,
			SecurityIdentifier[] allowedSids)
		{
			// A null or empty list gets the Administrators-only properties, so a caller never gets
			// a channel with no authorizedGroup.
			if (allowedSids == null || allowedSids.Length == 0)
			{
				return CreateSecureChannelProperties(portName);
			}

			var properties = new Dictionary<string, string>();
			var allowedNames = new List<string>();

			foreach (var sid in allowedSids)
			{
				// A SID that cannot be mapped, such as a deleted account, is skipped so the other
				// SIDs can still be used.
				try
				{
					var ntAccount = sid.Translate(typeof(NTAccount)) as NTAccount;
					if (ntAccount != null)
					{
						allowedNames.Add(ntAccount.Value);
					}
				}
				catch
				{
					// Skip if SID can’t be translated
				}
			}

			if (allowedNames.Count > 0)
			{
				// The channel takes a single authorizedGroup, so only the first translated name is
				// used and any later SIDs have no effect.
				properties.Add("authorizedGroup", allowedNames[0]);
			}
			else
			{
				// Fall back to Administrators
				var administratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
				var administratorsName = administratorsSid.Translate(typeof(NTAccount)) as NTAccount;
				properties.Add("authorizedGroup", administratorsName.Value);
			}


			properties["portName"] = portName;
			properties["name"] = "ipc";

			return properties;
		}

		/// <summary>
		/// Check whether the current user is a member of the Administrators role.
		/// </summary>
		public static bool IsCurrentUserAdministrator()
		{
			// Any failure to read the token counts as not being an administrator.
			try
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				{
					WindowsPrincipal principal = new WindowsPrincipal(identity);
					return principal.IsInRole(WindowsBuiltInRole.Administrator);
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Get the current user's security identifier for audit logging.
		/// </summary>
		public static string GetCurrentUserIdentity()
		{
			// Returns "Unknown" instead of throwing, so audit code can always build its message.
			try
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				{
					return identity.Name ?? "Unknown";
				}
			}
			catch
			{
				return "Unknown";
			}
		}
	}
}

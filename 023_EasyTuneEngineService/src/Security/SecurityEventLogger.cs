using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Security.Principal;


namespace EasyTuneEngineService.Security
{
	/// <summary>
	/// Event IDs for the service's security audit log entries.
	/// </summary>
	public enum EventId
	{
		// Security Related Events
		IpcConnectionEstablished = 5001,
		/// <summary>
		/// The numbers are passed as event IDs in WriteEvent, so changing one splits the history of
		/// that event in any existing log filter.
		/// </summary>
		IpcConnectionFailed = 5002,
		DeserializationBlocked = 5003,
		UnauthorizedAccessAttempt = 5004,
		PotentialExploitDetected = 5005,
		SecurityConfigurationChange = 5006,

		// Service Events
		ServiceStarted = 5010,
		ServiceStopped = 5011,
	}

	/// <summary>
	/// Security event logger for comprehensive audit trail.
	/// 
	/// Logs are written to Windows Event Log with structured information
	/// that can be easily analyzed by SIEM systems or security teams.
	/// 
	/// Monitoring Tips:
	/// 1. Filter logs by EventId 5003 (deserialization blocked)
	/// 2. Monitor Event ID 5001 (IPC connections)
	/// </summary>
	public class SecurityEventLogger
	{
		private readonly EventLog _eventLog;
		private readonly string _serviceName;

		public SecurityEventLogger(EventLog eventLog, string serviceName = "EasyTune Engine Service")
		{
			// A null log is rejected here, so the later null check in WriteEvent only matters if
			// the field changes.
			_eventLog = eventLog ?? throw new ArgumentNullException(nameof(eventLog));
			_serviceName = serviceName;
		}

		/// <summary>
		/// Log an IPC connection attempt.
		/// </summary>
		public void LogIpcConnection(string clientIdentity, string endpoint)
		{
			// With a null clientIdentity the service's own account is logged, not the remote
			// caller.
			string message =
				$"[AUDIT] IPC Connection Established\n" +
				$"Service: {_serviceName}\n" +
				$"Client: {clientIdentity ?? GetCurrentUserIdentity()}\n" +
				$"Endpoint: {endpoint}\n" +
				$"Timestamp: {DateTime.UtcNow:O}";

			WriteEvent(message, EventLogEntryType.Information, EventId.IpcConnectionEstablished);
		}

		/// <summary>
		/// Log a failed IPC connection attempt (potential security issue).
		/// </summary>
		public void LogIpcConnectionFailed(string clientIdentity, string reason)
		{
			string message =
				$"[SECURITY] IPC Connection Failed\n" +
				$"Service: {_serviceName}\n" +
				$"Client: {clientIdentity ?? GetCurrentUserIdentity()}\n" +
				$"Reason: {reason}\n" +
				$"Timestamp: {DateTime.UtcNow:O}";

			WriteEvent(message, EventLogEntryType.Warning, EventId.IpcConnectionFailed);
		}

		/// <summary>
		/// Log a deserialization attempt that was blocked by SecureSerializationBinder.
		/// This is a high-severity security event.
		/// </summary>
		public void LogDeserializationBlocked(string typeName, string reason)
		{
			string message =
				$"[SECURITY ALERT] Deserialization Blocked\n" +
				$"Service: {_serviceName}\n" +
				$"Type: {typeName}\n" +
				$"Reason: {reason}\n" +
				$"User: {GetCurrentUserIdentity()}\n" +
				$"Timestamp: {DateTime.UtcNow:O}";

			// Additional alert for known attack signatures
			if (CheckForAttackSignature(typeName))
			{
				message += "\n***** POTENTIAL ATTACK DETECTED *****\n" +
						  "This matches known exploit patterns (ysoserial.net or similar).\n" +
						  "Immediate investigation recommended.";
			}

			WriteEvent(message, EventLogEntryType.Warning, EventId.DeserializationBlocked);
		}

		/// <summary>
		/// 记录未授权访问尝试.
		/// </summary>
		public void LogUnauthorizedAccess(string clientIdentity, string attemptedAction)
		{
			string message =
				$"[SECURITY ALERT] Unauthorized Access Attempt\n" +
				$"Service: {_serviceName}\n" +
				$"Client: {clientIdentity ?? GetCurrentUserIdentity()}\n" +
				$"Attempted Action: {attemptedAction}\n" +
				$"Timestamp: {DateTime.UtcNow:O}";

			WriteEvent(message, EventLogEntryType.Warning, EventId.UnauthorizedAccessAttempt);
		}

		/// <summary>
		/// Log a potential exploit attempt.
		/// </summary>
		public void LogPotentialExploit(string details)
		{
			string message =
				$"[CRITICAL SECURITY ALERT] Potential Exploit Detected\n" +
				$"Service: {_serviceName}\n" +
				$"Details: {details}\n" +
				$"User: {GetCurrentUserIdentity()}\n" +
				$"Timestamp: {DateTime.UtcNow:O}\n" +
				"\nRECOMMENDED ACTIONS:\n" +
				"1. Investigate user activity immediately\n" +
				"2. Review recent IPC connections\n" +
				"3. Check for persistence mechanisms\n" +
				"4. Consider isolating the system";

			WriteEvent(message, EventLogEntryType.Error, EventId.PotentialExploitDetected);
		}

		/// <summary>
		/// Log security configuration changes (for audit).
		/// </summary>
		public void LogSecurityConfigurationChange(string change, string changedBy)
		{
			string message =
				$"[AUDIT] Security Configuration Changed\n" +
				$"Service: {_serviceName}\n" +
				$"Change: {change}\n" +
				$"Changed By: {changedBy ?? GetCurrentUserIdentity()}\n" +
				$"Timestamp: {DateTime.UtcNow:O}";

			WriteEvent(message, EventLogEntryType.Information, EventId.SecurityConfigurationChange);
		}

		/// <summary>
		/// Known exploit patterns used by ysoserial.net and similar tools.
		/// </summary>
		private static readonly string[] AttackSignatures = new string[]
		{
			// Common objects for RCE via remoting
			"ObjRef",
			"TypeConfuseDelegate",
			"ObjectDataProvider",
			"ExpandedWrapper",
			"PSObject",
			"RogueRemotingServer",
			"ysoserial",
			"System.Management.Automation",
		};

		/// <summary>
		/// Check if type name matches known attack signatures.
		/// </summary>
		private bool CheckForAttackSignature(string typeName)
		{
			// Null or empty names can match no signature, and IndexOf would throw on null.
			if (string.IsNullOrEmpty(typeName))
				return false;

			foreach (string signature in AttackSignatures)
			{
				// Substring match, case-insensitive, so a signature anywhere in the name counts:
				// "PSObject" matches "System.Management.Automation.PSObject".
				if (typeName.IndexOf(signature, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 向 Windows 事件日志写入一个条目.
		/// </summary>
		private void WriteEvent(string message, EventLogEntryType type, EventId eventId)
		{
			// Audit failures are swallowed so a full or missing log cannot stop a service call.
			try
			{
				if (_eventLog != null)
				{
					// Event Log entries are limited in size, and WriteEntry throws on longer text;
					// since that error is swallowed, a very long message is lost.
					_eventLog.WriteEntry(message, type, (int)eventId);
				}
			}
			catch
			{
				// 写入失败时静默处理
			}
		}

		/// <summary>
		/// 获取当前用户标识，用于日志记录.
		/// </summary>
		private static string GetCurrentUserIdentity()
		{
			try
			{
				// The service process token is read, not the IPC client's, so this names the
				// account the service runs under.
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

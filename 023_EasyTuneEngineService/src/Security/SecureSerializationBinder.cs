using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Principal;


namespace EasyTuneEngineService.Security
{
	/// <summary>
	/// Custom SerializationBinder that restricts which types can be deserialized.
	/// This prevents deserialization attacks by only allowing known, safe types.
	/// 
	/// Deserialization is a common attack vector in .NET Framework.
	/// This binder acts as a whitelist.
	/// </summary>
	public class SecureSerializationBinder : SerializationBinder
	{
		// 显式的, 允许反序列化的 .NET 类型.
		private static readonly string[] AllowedTypes = new string[]
		{
			// Norrano 类型
			"Norrano.Engine.Remoting",
			"Norrano.EasyTune.Remoting",
			"Norrano.EnvironmentControl.Remoting",

			// 来自 System 名字空间的基本类型
			"System.String",
			"System.Int32",
			"System.Int64",
			"System.UInt32",
			"System.UInt64",
			"System.Boolean",
			"System.Double",
			"System.Decimal",
			"System.DateTime",
			"System.Byte",
			"System.Byte[]",
			"System.Guid",
			"System.Version",

			// 集合类型
			"System.Collections.Generic.List",
			"System.Collections.Generic.Dictionary",
			"System.Collections.Hashtable",

			// 异常类型
			"System.Exception",
			"System.ArgumentException",
			"System.InvalidOperationException",
		};

		// 显式的, 对阻止反序列化的, .NET 类型的名称.
		private static readonly string[] BlockedTypes = new string[]
		{
			// 阻止的危险类型（潜在攻击载体）
			"System.Runtime.Remoting.ObjRef",
			"System.Reflection.Assembly",
			"System.Reflection.MemberInfo",
			"System.Windows.Forms.AxHost",
			"System.Windows.Data.ObjectDataProvider",
			"System.Management.Automation",
			"System.Diagnostics.Process",
			"System.CodeDom.Compiler",
			"System.Activities.Presentation.WorkflowDesigner",
			"Microsoft.VisualStudio.Text.Formatting.TextFormattingRunProperties",
			"System.Data.Services.Internal.ExpandedWrapper",
			"System.Windows.ResourceDictionary",
			"System.Workflow.ComponentModel",
		};

		private readonly EventLog _eventLog;


		public SecureSerializationBinder(EventLog eventLog)
		{
			_eventLog = eventLog;
		}

		/// <summary>
		/// Determines which types are allowed to be deserialized.
		/// This is the core of the security mechanism.
		/// </summary>
		/// <param name="assemblyName">.NET 程序集名称.</param>
		/// <param name="typeName">.NET 类型名称.</param>
		/// <returns>Type to deserialize.</returns>
		/// <exception cref="SerializationException">Unauthorized type.</exception>
		public override Type BindToType(string assemblyName, string typeName)
		{

			// Same "type, assembly" form that Type.GetType resolves in step 3.
			string fullTypeName = $"{typeName}, {assemblyName}";

			// 1.检查阻止类型
			foreach (string blockedType in BlockedTypes)
			{
				// Prefix match means a blocked entry also blocks every type whose name starts with
				// it, such as the whole System.Management.Automation namespace.
				if (typeName.StartsWith(blockedType, StringComparison.OrdinalIgnoreCase))
				{
					LogSecurityEvent(
						"BLOCKED DESERIALIZATION ATTEMPT - Type: " + fullTypeName,
						EventLogEntryType.Warning
						);

					// The block list is checked first, so a type that matches both lists is always
					// rejected.
					throw new SerializationException(
						$"Type '{typeName}' is not allowed for security reasons."
						);
				}
			}

			// 2.确保类型在白名单上
			bool isAllowed = false;
			foreach (string allowedType in AllowedTypes)
			{
				// Prefix match also admits generic names: "System.Collections.Generic.List"
				// matches "System.Collections.Generic.List`1[[...]]". Only the outer type name is
				// compared here; the resolved type's assembly and generic arguments are checked
				// after step 3.
				if (typeName.StartsWith(allowedType, StringComparison.OrdinalIgnoreCase))
				{
					isAllowed = true;
					break;
				}
			}

			if (!isAllowed)
			{
				LogSecurityEvent(
					"UNAUTHORIZED DESERIALIZATION ATTEMPT - Type: " + fullTypeName,
					EventLogEntryType.Warning
					);

				// An unlisted type is rejected; the binder never falls back to the formatter's
				// default binding.
				throw new SerializationException(
					$"Type '{typeName}' is not in the allowed types list."
					);
			}

			// 3.允许所需类型继续反序列化
			Type type = Type.GetType(fullTypeName);
			if (type == null)
			{
				LogSecurityEvent(
					"TYPE RESOLUTION FAILED - Type: " + fullTypeName,
					EventLogEntryType.Error
					);
				// Throwing here stops the formatter from resolving the type some other way.
				throw new SerializationException($"Unable to resolve type '{typeName}'.");
			}

			if (!IsTypePermitted(type))
			{
				LogSecurityEvent(
					"UNAUTHORIZED DESERIALIZATION ATTEMPT - Type: " + fullTypeName,
					EventLogEntryType.Warning
					);
				throw new SerializationException(
					$"Type '{typeName}' is not in the allowed types list."
					);
			}

			return type;
		}

		/// <summary>
		/// Checks a resolved type, its element type and its generic arguments against both lists.
		/// </summary>
		private static bool IsTypePermitted(Type type)
		{
			if (type.HasElementType)
			{
				return IsTypePermitted(type.GetElementType());
			}

			string name = (type.IsGenericType ? type.GetGenericTypeDefinition() : type).FullName ?? type.Name;

			foreach (string blockedType in BlockedTypes)
			{
				if (name.StartsWith(blockedType, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}

			bool isListed = false;
			foreach (string allowedType in AllowedTypes)
			{
				if (name.StartsWith(allowedType, StringComparison.OrdinalIgnoreCase))
				{
					// Listed System types must come from the core library.
					if (allowedType.StartsWith("System.", StringComparison.Ordinal)
						&& type.Assembly != typeof(object).Assembly)
					{
						return false;
					}
					isListed = true;
					break;
				}
			}

			if (!isListed)
			{
				return false;
			}

			foreach (Type argument in type.GetGenericArguments())
			{
				if (!IsTypePermitted(argument))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Log security-related events.
		/// </summary>
		private void LogSecurityEvent(string message , EventLogEntryType entryType)
		{
			// Logging must never replace the SerializationException that follows the call, so
			// every error here is swallowed.
			try
			{
				// With a null EventLog the binder still filters types but writes no entries.
				if (_eventLog != null)
				{
					string currentUser = GetCurrentUserIdentity();
					string logEntry = $"[SECURITY] {message}\nUser: {currentUser}\nTimestamp: {DateTime.UtcNow:O}";

					_eventLog.WriteEntry(logEntry, entryType);
				}
			}
			catch
			{
				// Fail silently if logging fails.
			}
		}

		/// <summary>
		/// Get current user identity for audit logging.
		/// </summary>
		private static string GetCurrentUserIdentity()
		{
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

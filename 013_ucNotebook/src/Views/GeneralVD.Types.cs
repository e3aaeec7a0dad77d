/*
 * Declares nested interop and state types for the GeneralVD control, plus two helpers.
 * EnumAllWindows walks a window tree recursively and lazily, yielding each handle whose class name
 * equals the requested one. The calculator button handler opens the system calculator through a
 * URI launch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using CoreAudioApi;
using CPUOC;
using GBT_Comm_Fun;
using Newtonsoft.Json;
using SharpDX.DXGI;
using ucNotebook.Global;
using ucNotebook.ViewModels;
using Windows.System;
using WindowsInput;

namespace ucNotebook.Views
{
	public partial class GeneralVD : UserControl, INotifyPropertyChanged, BrightnessLightType_Interface
	{
		/// <summary>
		/// Field order and types follow the Win32 low-level keyboard hook record, so a hook's
		/// lParam can be marshaled into this struct.
		/// </summary>
		public struct KBDLLHOOKSTRUCT
		{
			public uint vkCode;

			public uint scanCode;

			public uint flags;

			public uint time;

			public IntPtr extraInfo;
		}

		public enum GpuOffLoadingTimer
		{
			EcoDds,
			EcoOptimus,
			EcoDdsDds,
			EcoDdsOptimus,
			SaveDataDds,
			SaveDataOptimus
		}

		public enum BiosDisplayMode
		{
			Dynamic,
			Discrete,
			MsHybrid,
			Normal
		}

		public enum AiPowerMode
		{
			Cpu,
			Gpu,
			Optimus,
			AdvancedOptimus,
			CpuInit
		}

		public enum AiPowerStage
		{
			Optimus2Cpu,
			Cpu2Optimus,
			Cpu2GpuOnly,
			Nothing,
			Cpu2Gpu
		}

		public delegate bool Win32Callback(IntPtr hwnd, IntPtr lParam);

		public static IEnumerable<IntPtr> EnumAllWindows(IntPtr hwnd, string childClassName)
		{
			List<IntPtr> list = GetChildWindows(hwnd);
			if (list == null)
			{
				yield break;
			}
			// Depth-first: each match is yielded before its own descendants, and a null child list
			// ends that branch without error.
			foreach (IntPtr item in list)
			{
				if (GetWinClass(item) == childClassName)
				{
					yield return item;
				}
				foreach (IntPtr child in EnumAllWindows(item, childClassName))
				{
					yield return child;
				}
			}
		}

		private async void CalculatorIconBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Uri uri = new Uri("calculator:");
				LauncherOptions options = new LauncherOptions();
				options.TreatAsUntrusted = false;
				LauncherOptions options2 = options;
				// Launch errors are swallowed below because an async void handler has no caller to
				// receive them.
				await Launcher.LaunchUriAsync(uri, options2);
			}
			catch
			{
			}
		}
	}
}

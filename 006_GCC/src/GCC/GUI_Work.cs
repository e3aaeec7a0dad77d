/*
 * Builds a page that, on construction, clears its grid, adds a new WebView2 browser control and
 * points it at a fixed web address.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GCC
{
	public partial class Web_info : Page
	{
		public Web_info()
		{
			InitializeComponent();
			// Runs without being awaited, so the constructor returns before the browser finishes
			// loading.
			Show_Web();
		}

		//網站資訊
		private async Task Show_Web()
		{
			try
			{
				Web_Grid.Children.Clear();
				Microsoft.Web.WebView2.Wpf.WebView2 webView = new Microsoft.Web.WebView2.Wpf.WebView2();
				Web_Grid.Children.Add(webView);
				// Keeps the browser's profile data in a GCC folder under the user's roaming
				// application-data directory.
				string userDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GCC";
				Microsoft.Web.WebView2.Core.CoreWebView2Environment wv_environment = await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(null, userDataFolder, null);
				// Binding the control to this environment before Source is set makes navigation
				// use that data folder.
				await webView.EnsureCoreWebView2Async(wv_environment);
				webView.Source = new Uri("https://www.vendor.example/WebPage/942/global/");
			}
			catch (Exception ex)
			{
				string i = ex.Message;
			}
		}
	}
}

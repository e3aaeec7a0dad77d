using System; using Xunit; using Xunit.Abstractions;
namespace Suite.Tests { public class ZZDebugTests { readonly ITestOutputHelper o; public ZZDebugTests(ITestOutputHelper o){this.o=o;}
[Fact] public void Dbg() { var r = new Norrano.DeviceDriver.PackageInfoAssistant(); o.WriteLine(r.FilePath); 
 var l = new System.Collections.Generic.List<Norrano.DeviceDriver.PackageInfo>(); r.Read(ref l); o.WriteLine(l.Count.ToString());
 var s = Search_MB_Device_Lib.Search_MB_Device_Class.CreateInstance(true); s.Search_All_Devices(); o.WriteLine(s.Devices_List.Count.ToString());
 Assert.True(false); } } }

using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Suite.Tests
{
    // MinoLin.exe ends itself with Environment.Exit, so each test runs it as a child (mono under Xvfb) from a
    // folder of its own, laid out as the host's build lays it out (Lib\GBT_Notebook), with its own registry,
    // ProgramData and Windows-tool stand-ins (stubs/wintools). Mono opens the display twice: -noreset keeps Xvfb from
    // resetting when the first connection closes, which under load refused the second.
    public class MinoLinTests
    {
        const string Model = "AERO 16 YE5";
        const string Agent = "../MB.TORDARA.EZTune/GCCMbSensord.exe";
        readonly string dir = Path.Combine(Path.GetTempPath(), "MinoLin_" + Guid.NewGuid().ToString("N"), "Lib", "GBT_Notebook");

        public MinoLinTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MinoLin.exe"), P("MinoLin.exe"));
        }

        string P(string path) => Path.Combine(dir, path);

        string Write(string path, string text = "x")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(P(path)));
            File.WriteAllText(P(path), text);
            return P(path);
        }

        // The model 013 reads from HKCU\SOFTWARE\GCC ModelName, in Mono's file-backed registry.
        const string Gcc = "home/.mono/registry/CurrentUser/software/gcc";
        void Notebook() => Write(Gcc + "/values.xml", "<values><value name=\"ModelName\" type=\"string\">" + Model + ",AORUS</value></values>");

        string Registry(string key) => File.Exists(P(key + "/values.xml")) ? File.ReadAllText(P(key + "/values.xml")) : "";

        string Calls => File.Exists(P("tools/calls.log")) ? File.ReadAllText(P("tools/calls.log")) : "";

        int Run(params string[] args)
        {
            string tools = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/wintools"));
            var info = new ProcessStartInfo("xvfb-run", "-a -n " + new Random(Guid.NewGuid().GetHashCode()).Next(100, 30000) + " -s -noreset mono \"" + P("MinoLin.exe") + "\" " + string.Join(" ", args)) { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = P("reg");
            info.EnvironmentVariables["HOME"] = P("home");
            info.EnvironmentVariables["ProgramData"] = P("pd");
            info.EnvironmentVariables["WINTOOLS_DIR"] = P("tools");
            info.EnvironmentVariables["PATH"] = tools + ":" + info.EnvironmentVariables["PATH"];
            var p = Process.Start(info);
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }

        void ShipProfiles()
        {
            Write("boost/ver.xml");
            Write("boost/standard.xml");
            Write("boost/" + Model + "/creator.xml");
            Write("boost/other/game.xml");
        }

        [Fact]
        public void Reassign_moves_the_shipped_profiles_into_the_model_folder_and_drops_the_rest()
        {
            Notebook();
            ShipProfiles();
            Run("-reassign");
            string[] moved = Array.ConvertAll(Directory.GetFiles(P(Model)), Path.GetFileName);
            Array.Sort(moved);
            Assert.Equal(new[] { "creator.xml", "standard.xml", "ver.xml" }, moved);
            Assert.False(Directory.Exists(P("boost")));
        }

        [Fact]
        public void Fileremove_drops_the_shipped_profiles_on_a_notebook_only()
        {
            Write("boost/ver.xml");
            Run("-fileremove");
            Assert.True(Directory.Exists(P("boost")));
            Notebook();
            Run("-fileremove");
            Assert.False(Directory.Exists(P("boost")));
        }

        [Fact]
        public void Assign_on_a_notebook_restores_the_image_moves_the_profiles_and_sets_it_up()
        {
            Notebook();
            ShipProfiles();
            Write("pd/GCC/Recovery/os.wim", "image");
            Write(Agent);
            Run("-assign");
            Assert.False(File.Exists(P(Agent)));
            Assert.Equal("image", File.ReadAllText(P("Recovery/os.wim")));
            Assert.False(Directory.Exists(P("pd/GCC/Recovery")));
            Assert.True(File.Exists(P(Model + "/creator.xml")));
            Assert.Contains(">NB<", Registry(Gcc));
            Assert.Contains("acpimof.dll", Registry("reg/LocalMachine/system/currentcontrolset/services/wmiacpi"));
            Assert.Contains("reagentc.exe /setosimage", Calls);
        }

        [Fact]
        public void Assign_on_a_desktop_removes_the_notebook_parts()
        {
            ShipProfiles();
            Write("color/16/a.icm");
            Write("ucNotebook.dll");
            Write(Agent);
            Run("-assign");
            Assert.True(File.Exists(P(Agent)));
            Assert.False(Directory.Exists(P("boost")));
            Assert.False(Directory.Exists(P("color")));
            Assert.False(File.Exists(P("ucNotebook.dll")));
            Assert.Contains(">DT<", Registry(Gcc));
        }

        [Fact]
        public void ATSK_creates_the_GCC_task_from_its_file_and_deletes_the_file()
        {
            Write("GCCTSK.xml", "<Task/>");
            Run("-ATSK");
            Assert.Equal("<Task/>", File.ReadAllText(P("tools/tasks/GCC.xml")));
            Assert.False(File.Exists(P("GCCTSK.xml")));
        }

        Process Start(string name)
        {
            File.Copy("/bin/sleep", P(name));
            return Process.Start(new ProcessStartInfo(P(name), "60") { UseShellExecute = false });
        }

        [Fact]
        public void K2_ends_and_removes_the_OSD_and_disables_the_service()
        {
            var osd = Start("OSDwindow");
            Write("OSDwindow.exe");
            Run("-K2");
            Assert.True(osd.WaitForExit(5000));
            Assert.False(File.Exists(P("OSDwindow.exe")));
            Assert.Contains(">4<", Registry("reg/LocalMachine/system/currentcontrolset/services/gprocsrvc"));
        }

        [Fact]
        public void K3_ends_GCC_and_backs_the_image_up()
        {
            var gcc = Start("GCC");
            Write("Recovery/os.wim", "image");
            Run("-K3");
            Assert.True(gcc.WaitForExit(5000));
            Assert.Equal("image", File.ReadAllText(P("pd/GCC/Recovery/os.wim")));
        }

        [Fact]
        public void K4_backs_up_only_with_the_PelmeZo_file()
        {
            Write("Recovery/os.wim");
            Run("-K4");
            Assert.False(Directory.Exists(P("pd")));
            Write("Pelmezo.ini");
            Run("-K4");
            Assert.True(File.Exists(P("pd/GCC/Recovery/os.wim")));
        }

        [Fact]
        public void Work_registers_the_ACPI_MOF_then_restarts()
        {
            Run("-work");
            Assert.Contains("acpimof.dll", Registry("reg/LocalMachine/system/currentcontrolset/services/wmiacpi"));
            Assert.Contains("shutdown.exe -r -t 0", Calls);
        }

        [Fact]
        public void Agree_packs_the_program_folder_into_the_recovery_image()
        {
            Run("-agree");
            Assert.True(File.Exists(P("Recovery/GCC.wim")));
            Assert.Contains("/Capture-Image", Calls);
        }

        [Theory]
        [InlineData("-RP", Gcc, "AutoPowerGear")]
        [InlineData("-HDR", "home/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/videosettings", "EnableHDRForPlayback")]
        public void A_switch_writes_its_setting(string option, string key, string value)
        {
            Run(option);
            Assert.Contains(value, Registry(key));
        }

        [Fact]
        public void RS_drops_the_user_settings()
        {
            Write(Gcc + "/values.xml", "<values><value name=\"FanMode\" type=\"int\">3</value></values>");
            Run("-RS");
            Assert.False(Directory.Exists(P(Gcc)));
        }

        [Fact]
        public void PR_drops_the_model_profiles()
        {
            Notebook();
            Write(Model + "/creator.xml");
            Run("-PR");
            Assert.False(Directory.Exists(P(Model)));
        }

        [Fact]
        public void An_unknown_switch_or_none_changes_nothing_and_exits()
        {
            Notebook();
            ShipProfiles();
            Assert.Equal(0, Run("-nothing"));
            Assert.Equal(0, Run());
            Assert.Equal(4, Directory.GetFiles(P("boost"), "*", SearchOption.AllDirectories).Length);
            Assert.Equal("", Calls);
        }
    }
}

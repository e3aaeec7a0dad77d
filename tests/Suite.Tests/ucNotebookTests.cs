using System;
using Microsoft.Win32;
using ucNotebook.Helper;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// The notebook plug-in's registry state (HKCU, Mono's file-backed registry), each test under
    /// its own key as ComData.regPath.
    /// </summary>
    public class ucNotebookTests : IDisposable
    {
        private readonly string path = "SOFTWARE\\GCC_Test_" + Guid.NewGuid().ToString("N");

        public ucNotebookTests()
        {
            Registry.CurrentUser.CreateSubKey(path).Close();
            ComHeader.ComData.regPath = path;
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
        }

        [Fact]
        public void RegiRdWt_writes_without_a_kind_and_reads_back()
        {
            RegiRdWt.wKey(path, "FanMode", 4);
            RegiRdWt.wKey(path, "DataCollect", "true", RegistryValueKind.String);
            Assert.Equal(4, RegiRdWt.gKeyI(path, "FanMode"));
            Assert.Equal("true", RegiRdWt.KeyValue(path, "DataCollect"));

            string value;
            RegiRdWt.gKeyStringNull(path, "COLORPROFILE", "0", out value);
            Assert.Equal("0", value);
            Assert.True(RegiRdWt.KeyExist(path, "COLORPROFILE"));
            RegiRdWt.Del_Key(path, "COLORPROFILE");
            Assert.False(RegiRdWt.KeyExist(path, "COLORPROFILE"));
        }

        [Fact]
        public void Mode_record_is_built_from_the_keyboard_and_rebuilt_when_malformed()
        {
            ComHeader.ComData.KeyboardValue.OnlyWhite = true;
            ComHeader.ComData.bPantone = false;
            Assert.Equal(new[] { 0, 100, 1, 1 }, BoostRecord.DefaultKeyAry(0));
            Assert.Equal("0_64_1_1", RegiRdWt.KeyValue(path, "Dkey"));

            BoostRecord.WriteKey(7, "1_1E_0_1");
            Assert.Equal(new[] { 1, 30, 0, 1 }, BoostRecord.DcKeyAry(0));

            BoostRecord.WriteKey(7, "1__0_1");
            Assert.Equal(new[] { 0, 30, 1, 1 }, BoostRecord.DcKeyAry(0));
            Assert.Equal("0_1E_1_1", RegiRdWt.KeyValue(path, "Dckey"));
        }

        [Fact]
        public void Ai_mode_defaults_and_the_dc_marker()
        {
            Assert.False(BoostRecord.BoostKey());
            Assert.Equal(0, RegiRdWt.gKeyI(path, "Boost"));
            Assert.True(BoostRecord.AutoEnableKey());

            Assert.Equal(7, BoostRecord.AiModeDc());
            Assert.Equal(0, BoostRecord.AiMode());
            Assert.Equal(0, RegiRdWt.gKeyI(path, "AiMode"));
            RegiRdWt.wKey(path, "AiMode", 3);
            Assert.Equal(3, BoostRecord.AiMode());
        }
    }
}

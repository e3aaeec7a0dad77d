/*
 * Tests the keyboard lighting and macro logic through its static services, the XML files it
 * writes, the registry copy of per-effect settings and the keyboard device class. The constructor
 * moves the process into a new temporary directory, so every XML file a test creates lands there
 * and starts out absent. Dispose moves back and deletes that directory. The lighting values live
 * in static members of FusionLightService, so each test sets every value it later checks instead
 * of relying on defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using KeyboardDomainLogic;
using KeyboardModel;
using Xunit;

namespace Suite.Tests
{
    // FusionController holds WPF images, which Mono cannot load, so its jobs are not run here; these tests go
    // through FusionLightService, the XML and registry stores and the keyboard layer. The stores use the
    // current directory, so these tests run alone, each in a fresh one.
    [CollectionDefinition("KeyboardDomainLogic", DisableParallelization = true)]
    public class KeyboardDomainLogicCollection { }

    [Collection("KeyboardDomainLogic")]
    public class KeyboardDomainLogicTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory from
        /// before the move, and Dispose can return to it.
        /// </summary>
        private readonly string oldDirectory = Environment.CurrentDirectory;

        public KeyboardDomainLogicTests()
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "kdl-" + Guid.NewGuid())).FullName;
        }

        public void Dispose()
        {
            string directory = Environment.CurrentDirectory;
            // Moves back first, so the temporary directory is no longer the working directory when
            // it is deleted along with every file written into it.
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(directory, true);
        }

        [Fact]
        public void Page_values_read_back_from_the_lighting_state()
        {
            FusionLightService.UpdateLightType(3);
            FusionLightService.UpdateLightColor(4);
            FusionLightService.UpdateLightBrightness(60);
            FusionLightService.UpdateLightSpeed(50);
            FusionLightService.UpdateLightDirection("2");
            // Direction is set as the string "2" and must come back as the number 2.
            Assert.Equal(new[] { 3, 4, 60, 50, 2 }, new[] { FusionLightService.GetLightType(), FusionLightService.GetLightColor(),
                FusionLightService.GetFusionBrightness(), FusionLightService.GetFusionSpeed(), FusionLightService.GetLightDirection() });
        }

        [Fact]
        public void Effect_settings_are_kept_per_effect_in_the_registry()
        {
            FusionLightService.myLightType = FusionLightEffect.Ripple;
            FusionLightService.UpdateLightColor(6);
            FusionLightService.UpdateLightBrightness(40);
            // Saves colour 6 and brightness 40 for Ripple. The next two updates change only the
            // live values, and reading the registry back for the current effect must restore 6 and
            // 40.
            RgbHelper.writeFusionLightEffect2Registry();
            FusionLightService.UpdateLightColor(1);
            FusionLightService.UpdateLightBrightness(100);
            RgbHelper.readFusionLightEffectOfRegistry(RgbHelper.getCurrentLightEffect());
            Assert.Equal(6, FusionLightService.GetLightColor());
            Assert.Equal(40, FusionLightService.GetFusionBrightness());
        }

        [Fact]
        public void A_saved_profile_loads_its_effect_colour_brightness_and_speed()
        {
            // The new profile id comes back as a string, and the save and load calls take it as an
            // int.
            string id = Helpers.WriteProfileXml("Games");
            Helpers.saveCurrentProfileLightEffect("Wave", 2, 80, 30, 4, Convert.ToInt32(id));
            // Type and speed are changed first, so the checks below prove that the values come
            // from the saved profile and not from what was already set.
            FusionLightService.UpdateLightType(1);
            FusionLightService.UpdateLightSpeed(100);
            Helpers.LoadProfileLightEffect(Convert.ToInt32(id));
            Assert.Equal(FusionLightEffect.Wave, FusionLightService.myLightType);
            Assert.Equal(new[] { 2, 80, 30, 4 }, new[] { FusionLightService.GetLightColor(), FusionLightService.GetFusionBrightness(),
                FusionLightService.GetFusionSpeed(), FusionLightService.GetLightDirection() });
        }

        [Fact]
        public void Saved_macros_are_listed_read_and_deleted()
        {
            // The macro data is stored as 000101e2, and reading it back must give 000101E2 in
            // upper case.
            File.WriteAllText("MacroDB.xml", "<Company><Macro ID=\"1\"><Name>Copy</Name><Mode>3</Mode><Data>000101e2</Data></Macro>"
                + "<Macro ID=\"2\"><Name>Paste</Name><Mode>4</Mode><Data>000101E0</Data></Macro></Company>");
            // Clearing before each load matters: the second load is checked with Single, which
            // would fail if the earlier entries were still in _Macros.
            ParserTool.ClearMacros();
            ParserTool.PopulateMacros();
            Assert.Equal(new[] { "Copy", "Paste" }, FusionMacroService._Macros.Select(m => m.Title));
            Assert.Equal("000101E2", Helpers.LoadMacroDetailsFromXml(1));
            Assert.Equal("4", Helpers.LoadModeFromXml(2));
            Helpers.DeleteSelectedMacro("1");
            ParserTool.ClearMacros();
            ParserTool.PopulateMacros();
            Assert.Equal("2", FusionMacroService._Macros.Single().Id);
        }

        [Fact]
        public void The_first_key_matrix_profile_comes_from_the_embedded_template()
        {
            // The fresh directory has no ProfileMatrixData.xml, so adding the first profile gives
            // id 1 and creates the file, which the check below then loads.
            Assert.Equal("1", Helpers.FindNewAddProfileMatrixXml("Profile 1"));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load("ProfileMatrixData.xml");
            Assert.Equal("Profile 1", xmlDoc.SelectSingleNode("Company/Profile[@ID='1']/Name").InnerText);
        }

        [Fact]
        public void The_keyboard_returns_what_was_written_to_it()
        {
            IteKeyBoard keyboard = new IteKeyBoard();
            keyboard.configKeyboard();
            Assert.True(keyboard.isExistKeyBoard());
            // After GetLightEffect, the first five arguments come back in bytes 3 to 7 of the byte
            // array. The sixth argument is not checked.
            keyboard.SetLightEffect_Kb(3, 6, 25, 4, 1, 0);
            keyboard.GetLightEffect();
            Assert.Equal(new byte[] { 3, 6, 25, 4, 1 }, Enumerable.Range(3, 5).Select(keyboard.GetByteInByteArray));
            // The hex text 000101E2 is stored as the bytes 00 01 01 E2, and after it is read back
            // the next buffer byte is 0.
            keyboard.SetMacroContentToFW(7, "000101E2");
            keyboard.ReadMacroContentFromFW(7);
            Assert.Equal(new byte[] { 0, 1, 1, 0xE2, 0 }, Enumerable.Range(0, 5).Select(keyboard.GetByteInBuffer));
        }
    }
}

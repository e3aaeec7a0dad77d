using System.IO;
using System.Xml;

namespace KeyboardDomainLogic
{
    /// <summary>
    /// Reads the saved macros of MacroDB.xml (root Company; one Macro element per macro with an ID attribute
    /// and the children Name, Mode and Data) into FusionMacroService._Macros.
    /// </summary>
    public static class ParserTool
    {
        private static int realWidth;
        private static int realHeight;

        public static void ClearMacros()
        {
            FusionMacroService._Macros.Clear();
        }

        public static void PopulateMacros()
        {
            if (!File.Exists(Helpers.MacroFile))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Helpers.MacroFile);
            foreach (XmlElement macro in xmlDoc.DocumentElement.SelectNodes("Macro"))
            {
                FusionMacroService._Macros.Add(new HotkeyMacroDateTime { Id = macro.GetAttribute("ID"), Title = macro["Name"]?.InnerText ?? string.Empty });
            }
        }

        /// <summary>Keeps the screen size in pixels that recorded mouse positions refer to.</summary>
        public static void initRealXy(int width, int height)
        {
            realWidth = width;
            realHeight = height;
        }
    }

    /// <summary>Messages between the profile and macro screens.</summary>
    public enum AppMacroIO
    {
        ID18 = 18, ID42 = 42, ID43 = 43, ID44 = 44, ID45 = 45, ID48 = 48, ID49 = 49
    }

    /// <summary>What a key assignment sets, in the order of the assignment commands.</summary>
    public enum AssignmentItems
    {
        KeyLight, MacroMode, BasicHotkey, ClearAssignment
    }

    /// <summary>The step that asks for the key marks to be rebuilt from the keyboard's matrix.</summary>
    public enum NeedModifyMatrixStepIndex
    {
        keyboardStateReply = 46
    }
}

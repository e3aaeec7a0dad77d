namespace KeyboardDomainLogic
{
    /// <summary>One step of a recorded macro, listed in FusionController._MacroDetails.</summary>
    public class HotkeyMacro
    {
    }

    /// <summary>A saved macro or profile as the lists show it: its ID attribute and its name.</summary>
    public class HotkeyMacroDateTime
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}

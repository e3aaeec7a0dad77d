namespace KeyboardDomainLogic
{
    public static partial class FusionController
    {
        /// <summary>Effects of the customised pages, in the order they are listed.</summary>
        public enum CutomUi
        {
            Gradual, Pulse, Wave, Chasing, Rainbow, Cycle, Steady, Stream, Icon, BreathingSync, Grow
        }

        /// <summary>Brightness steps that the AI boost asks for.</summary>
        public enum AiBrightness
        {
            Level0, Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10,
            NumberTaskHight, Temperature, DISK
        }

        /// <summary>AI boost lighting: the types, and RandomColor, which is asked for in place of a brightness.</summary>
        public enum AiOption
        {
            Steady, Grow, rgb, RandomColor = 255
        }

        /// <summary>Rotation directions passed to setNewDirection.</summary>
        public enum DirectionAxis
        {
            ClockWise, CounterClockWise
        }
    }
}

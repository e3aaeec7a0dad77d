/*
 * Carries one color as separate R, G and B integers plus a message type.
 */
namespace TalnoRel
{
    public class Pipe_Message_Class
    {
        public int Message_Type { get; set; }
        public int Color_Value_R { get; set; }
        public int Color_Value_G { get; set; }
        public int Color_Value_B { get; set; }
    }
}

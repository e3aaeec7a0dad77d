using System;

namespace Pattern_Args_Usercontrol
{
    /// <summary>
    /// What a Pattern_Args slider sets, as the number its Uid holds.
    /// </summary>
    public enum ARGS_CAD
    {
        Brightness = 0,
        Speed = 1
    }
}

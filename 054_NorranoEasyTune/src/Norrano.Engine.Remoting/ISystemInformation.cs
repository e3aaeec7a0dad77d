namespace Norrano.Engine.Remoting
{
    /// <summary>
    /// The engine object that tells what the board is. The service publishes it under
    /// <see cref="EngineRemoting.SystemInformationUri"/>.
    /// </summary>
    public interface ISystemInformation
    {
        void GetMotherboardInfo(out string model, out string biosVersion);
    }
}

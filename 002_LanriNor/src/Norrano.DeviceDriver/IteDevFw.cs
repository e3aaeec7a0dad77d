namespace Norrano.DeviceDriver
{
    /// <summary>Firmware helper of the board's ITE devices; the update list only creates it.</summary>
    public class IteDevFw
    {
        private readonly bool m_bIsDistyVersion;

        public IteDevFw(bool isDistyVersion)
        {
            m_bIsDistyVersion = isDistyVersion;
        }
    }
}

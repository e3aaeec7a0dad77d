namespace Norrano.IC.Engine.EnvironmentControl.Mainboard
{
    using System;
    using Norrano.Engine.Remoting;
    using Norrano.EnvironmentControl.Common.Mainboard;

    /// <summary>
    /// What the board is, as the engine service's <see cref="ISystemInformation"/> tells it.
    /// </summary>
    public partial class SystemInfoManagement : IDisposable
    {
        private ISystemInformation m_engine = EngineRemoting.GetObject<ISystemInformation>(EngineRemoting.SystemInformationUri);

        /// <summary>
        /// The board's model and BIOS version; null when the service cannot be reached.
        /// </summary>
        public void GetMotherboardInfo(out MotherboardInfo pInfo)
        {
            string model;
            string biosVersion;

            pInfo = null;
            try
            {
                m_engine.GetMotherboardInfo(out model, out biosVersion);
                pInfo = new MotherboardInfo() { Model = model, BiosVersion = biosVersion };
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            m_engine = null;
        }
    }
}

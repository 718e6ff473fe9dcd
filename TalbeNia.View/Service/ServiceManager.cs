namespace TalbeNia.Service
{
    /// <summary>
    /// The program's services. Initialize creates them on the window's thread, which is the
    /// thread that received values are handed to.
    /// </summary>
    public static class ServiceManager
    {
        public static ConfigService ConfigService { get; private set; }
        public static CommunicationService CommunicationService { get; private set; }
        public static DeviceUnitService DeviceUnitService { get; private set; }
        public static ControlLayerService ControlLayerService { get; private set; }
        public static DisplayService DisplayService { get; private set; }

        public static void Initialize()
        {
            if (CommunicationService != null)
                CommunicationService.Disconnect();

            ConfigService = new ConfigService();
            CommunicationService = new CommunicationService();
            DeviceUnitService = new DeviceUnitService(CommunicationService.Parser);
            ControlLayerService = new ControlLayerService(DeviceUnitService);
            DisplayService = new DisplayService(DeviceUnitService, ConfigService.CurrentMetric);
        }
    }
}

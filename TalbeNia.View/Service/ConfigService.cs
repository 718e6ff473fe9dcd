using System.Configuration;
using TalbeNia.Shared;

namespace TalbeNia.Service
{
    /// <summary>
    /// The program's settings: the units values are shown in, and where the bus gateway listens
    /// (BusHost and BusPort in the program's config file).
    /// </summary>
    public class ConfigService
    {
        public const int DefaultBusPort = 8899;

        public Metric CurrentMetric { get; private set; }
        public string BusHost { get; set; }
        public int BusPort { get; set; }

        public ConfigService()
        {
            CurrentMetric = new Metric();
            BusHost = ConfigurationManager.AppSettings["BusHost"] ?? "localhost";
            string port = ConfigurationManager.AppSettings["BusPort"];
            BusPort = (port == null) ? DefaultBusPort : int.Parse(port);
        }
    }
}

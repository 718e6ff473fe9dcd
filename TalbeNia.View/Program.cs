/*
 * Starts the application. It sets visual styles and the language, initialises the services, tries
 * to connect to the bus host and port from the configuration, and opens the main window. A failed
 * TCP connect only shows a warning, and the window still opens without a bus connection.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using TalbeNia.Service;
using TalbeNia.Shared;

namespace TalbeNia.View
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            LocalText.SetLanguageByCurrentOption();
            ServiceManager.Initialize();

            ConfigService config = ServiceManager.ConfigService;
            try
            {
                ServiceManager.CommunicationService.Connect(config.BusHost, config.BusPort);
            }
            catch (SocketException ex)
            {
                MessageBox.Show("Cannot connect to the bus at " + config.BusHost + ":" + config.BusPort + "\n" + ex.Message, "Warning", MessageBoxButtons.OK);
            }

            Application.Run(new MainForm());
        }
    }
}

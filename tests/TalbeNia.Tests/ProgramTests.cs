/*
 * Runs the program's service layer end to end over loopback sockets. The peer is either
 * HeatPumpStandIn, which answers like a unit, or a bare TcpListener that the test writes frames
 * into. ServiceManager is static, so each test calls Initialize before it connects, and parallel
 * test runs are turned off for the whole assembly. Results reach services and forms
 * asynchronously, so every wait goes through PumpUntil, which pumps Windows messages until a
 * condition holds. Find, CloseMessageBoxes and StartProgram are shared with the dialog and upload
 * tests.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using HeatPump;
using TalbeNia.Service;
using TalbeNia.Shared.NASA;
using TalbeNia.View;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalbeNia.Tests
{
    public class ProgramTests
    {
        internal static void PumpUntil(Func<bool> condition)
        {
            // The deadline bounds each wait at about ten seconds; DoEvents lets timers, Invoke
            // calls and form events run on this thread between checks.
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The condition is evaluated once more, so a timeout shows up as a failed assertion
            // instead of the method returning quietly.
            Assert.True(condition());
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches every descendant; Single throws when no control, or more than one, has the
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Closes each message box that a dialog shows, so that the test goes on.
        /// </summary>
        internal static System.Windows.Forms.Timer CloseMessageBoxes()
        {
            // A Windows Forms timer ticks on the thread that created it, and only while that
            // thread pumps messages; that includes the message loop a modal form runs.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (sender, e) =>
            {
                // ToList copies the matches first, because closing a form changes OpenForms while
                // the loop is running.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    form.Close();
            };
            closer.Start();
            // The caller disposes the timer, usually with using, to stop it once the click that
            // opens the box has returned.
            return closer;
        }

        internal static HeatPumpStandIn StartProgram(int modelInformation, int hydroUnits)
        {
            HeatPumpStandIn standIn = new HeatPumpStandIn(0, modelInformation, hydroUnits);
            standIn.Start();
            ServiceManager.Initialize();
            ServiceManager.CommunicationService.Connect("localhost", standIn.Port);
            // Waits until the selected control unit has 2 + hydroUnits device units (3 for one
            // hydro unit) and every H1Control unit has reported model information. Dialogs opened
            // next therefore see a complete unit list.
            PumpUntil(() => ServiceManager.ControlLayerService.SelectedControlUnit != null
                && ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits.Count == 2 + hydroUnits
                && ServiceManager.DeviceUnitService.FindDeviceUnits(NAddress.AddressClass.H1Control).All(u => u.DataEntities.ContainsKey("VAR_in_model_information")));
            return standIn;
        }

        [Fact]
        public void SimpleSettingReadsAndWritesAUnitsSetting()
        {
            HeatPumpStandIn standIn = StartProgram(121, 1);
            // A dialog closed before leaves the next one its replies.
            using (EHSSimpleSetting closed = new EHSSimpleSetting())
            {
                closed.Show();
                closed.Close();
            }
            using (EHSSimpleSetting dialog = new EHSSimpleSetting())
            {
                dialog.Show();
                // The EHS unit 20.00.01 is expected to be preselected in the combo box.
                Assert.Equal("20.00.01", Find<ComboBox>(dialog, "cmbbx_EHSDeviceUnits").Text);
                Label used = Find<Label>(dialog, "lbl_Used");
                Label current = Find<Label>(dialog, "lbl_CurrentValue");

                Find<TextBox>(dialog, "tb_fsvID").Text = "2031";
                Find<Button>(dialog, "btn_Read").PerformClick();
                // Used changes once the reply has been shown, so the labels read after it are
                // already filled.
                PumpUntil(() => used.Text == "Used");
                Assert.Equal("Temperature", Find<Label>(dialog, "lbl_Type").Text);
                Assert.Equal("0.5", Find<Label>(dialog, "lbl_Step").Text);
                Assert.Equal("-5°C ~ 60°C", Find<Label>(dialog, "lbl_MinMax").Text);
                Assert.Equal("25.0", current.Text);

                Find<TextBox>(dialog, "tb_ChangeValue").Text = "22.5";
                Find<Button>(dialog, "btn_Write").PerformClick();
                Assert.Equal(225, standIn.Units[1].Fsv[2031].Value);
                PumpUntil(() => current.Text == "22.5");

                // A step of 0.1 takes its exact multiples.
                standIn.Units[1].Fsv[2031].Step = 1;
                Find<Button>(dialog, "btn_Read").PerformClick();
                PumpUntil(() => Find<Label>(dialog, "lbl_Step").Text == "0.1");
                Find<TextBox>(dialog, "tb_ChangeValue").Text = "21.3";
                // Any modal form opened during the write is closed, so that PerformClick can
                // return.
                using (CloseMessageBoxes())
                    Find<Button>(dialog, "btn_Write").PerformClick();
                Assert.Equal(213, standIn.Units[1].Fsv[2031].Value);

                Find<TextBox>(dialog, "tb_fsvID").Text = "1234";
                Find<Button>(dialog, "btn_Read").PerformClick();
                // An FSV ID that the unit does not have is expected to read back as Not Used.
                PumpUntil(() => used.Text == "Not Used");
            }
            standIn.Stop();
        }

        [Fact]
        public void SimpleSettingListsUnitsFoundAfterItOpens()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint and
            // passed to Connect.
            TcpListener gateway = new TcpListener(IPAddress.Loopback, 0);
            gateway.Start();
            ServiceManager.Initialize();
            ServiceManager.CommunicationService.Connect("localhost", ((IPEndPoint)gateway.LocalEndpoint).Port);
            using (CloseMessageBoxes())
            using (EHSSimpleSetting dialog = new EHSSimpleSetting())
            using (TcpClient client = gateway.AcceptTcpClient())
            {
                // The dialog is shown before any unit is heard, so its list has to fill in as
                // units appear.
                dialog.Show();
                // The EHS unit is heard before the outdoor unit, so no control unit is known yet.
                foreach (NAddress unit in new[] { NAddress.Parse("20.00.01", true), NAddress.Parse("10.00.00", true) })
                {
                    // Each frame carries model information 121 and uses the unit's own address as
                    // its source.
                    byte[] frame = ParserTests.Frame(unit, unit, new NMessageSet(0x4001, 121));
                    client.GetStream().Write(frame, 0, frame.Length);
                }
                ComboBox units = Find<ComboBox>(dialog, "cmbbx_EHSDeviceUnits");
                // Only the EHS unit is expected in the list; the outdoor unit 10.00.00 must also
                // have become the control unit.
                PumpUntil(() => units.Items.Count == 1 && ServiceManager.ControlLayerService.SelectedControlUnit != null);
                Assert.Equal("20.00.01", units.Items[0].ToString());
            }
            ServiceManager.CommunicationService.Disconnect();
            gateway.Stop();
        }

        [Fact]
        public void NSendTimesOutWhenNothingAnswers()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            ServiceManager.Initialize();
            CommunicationService communication = ServiceManager.CommunicationService;
            // This is set before Connect and NSend, so the wait lasts 300 ms.
            communication.ResponseTimeout = 300;
            // The listener never accepts a client or writes anything, so the connection opens but
            // no reply ever comes.
            communication.Connect("localhost", ((IPEndPoint)silent.LocalEndpoint).Port);

            NPacket packet = NPacket.Create(NAddress.Parse("20.00.01", true), NPacketType.Request, NDataType.NValue, 0x4612, new byte[13]);
            // NSend blocks until a reply arrives or the timeout expires, and reports the outcome
            // in State.
            Assert.Equal(CrpState.Timeout, communication.NSend(packet).State);
            communication.Disconnect();
            silent.Stop();
        }

        [Fact]
        public void UnitsArePlacedByAddressAndChannel()
        {
            NAddress outdoor = NAddress.Parse("10.01.00", true);
            NAddress ehs = NAddress.Parse("20.01.01", true);
            NAddress otherChannel = NAddress.Parse("20.02.01", true);
            // The outdoor, EHS and hydro units share channel 01; otherChannel is an EHS unit on
            // channel 02.
            NAddress hydro = NAddress.Parse("21.01.01", true);
            TcpListener gateway = new TcpListener(IPAddress.Loopback, 0);
            gateway.Start();
            ServiceManager.Initialize();
            ServiceManager.CommunicationService.Connect("localhost", ((IPEndPoint)gateway.LocalEndpoint).Port);
            using (TcpClient client = gateway.AcceptTcpClient())
            {
                // The EHS units are sent before the outdoor unit that becomes the control unit.
                foreach (NAddress unit in new[] { ehs, otherChannel, outdoor, hydro })
                {
                    byte[] frame = ParserTests.Frame(unit, outdoor, new NMessageSet(0x4001, 121));
                    client.GetStream().Write(frame, 0, frame.Length);
                }
                PumpUntil(() => ServiceManager.ControlLayerService.SelectedControlUnit != null
                    && ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits.Count == 3);
            }

            ControlUnit control = ServiceManager.ControlLayerService.SelectedControlUnit;
            Assert.Equal(outdoor.Key, control.Address.Key);
            // The keys are sorted, and the expected array is already in ascending key order; the
            // EHS unit on channel 02 is not among them.
            Assert.Equal(new[] { outdoor.Key, ehs.Key, hydro.Key }, control.DeviceUnits.Keys.OrderBy(k => k).ToArray());
            // The device unit service still keeps both EHS units, including the one on the other
            // channel.
            Assert.Equal(2, ServiceManager.DeviceUnitService.FindDeviceUnits(NAddress.AddressClass.EHS).Count);
            Assert.Equal(121, ServiceManager.DeviceUnitService.GetDeviceUnit(otherChannel).DataEntities["VAR_in_model_information"].NumericValue);
            ServiceManager.CommunicationService.Disconnect();
            gateway.Stop();
        }
    }
}

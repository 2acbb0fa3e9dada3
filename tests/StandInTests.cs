/*
 * These tests check the program against a simulated serial interface and local servers. They cover
 * a trigger echoed by the device, losing the interface and finding it again, driver detection
 * through a registry key, and clock sync against a local chronyd. The device's behaviour is
 * switched by creating and deleting the Rig.Silent and Rig.Split marker files, and by restarting
 * the device as another mode. Each test puts the device and timers back as it found them, because
 * later tests depend on them.
 */
using Microsoft.Win32;
using Regie_Synchro2;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  public class StandInTests
  {

    [Fact]
    public void Interface_IsFound_AndEchoesATrigger()
    {
      Assert.True(Rig.WaitFor(() => Rig.Interface().status != SerialInterface.status_notfound, 10000));
      SerialInterface.InterfaceUsbInfos infos = Rig.Interface();
      // Firmware mode 1 is the mode B device that the other tests run against.
      Assert.Equal((Rig.DeviceLink, "S0004242", 1), (infos.port_name, infos.port_sn, infos.firmware_mode));

      DataGridView cues = Rig.Form.dgv_lumiere;
      int row = Rig.Get(() => cues.Rows.Add("Face", false, "00:01.000", false, "042", 1.0, "x"));
      (int trigs, int errors) = Rig.Get(() => (MainForm.AppSets.NombreTrigs, MainForm.AppSets.NombreErreurs));
      DateTime sent = DateTime.Now;
      Rig.Run(() => MainForm.AppSets.ModeLum = Constants.lum_auto);
      Rig.Call("Trig_Lumiere", row);

      // One trigger counted and no new error.
      Assert.Equal((trigs + 1, errors), Rig.Get(() => (MainForm.AppSets.NombreTrigs, MainForm.AppSets.NombreErreurs)));
      Assert.True(Rig.WaitFor(() => Rig.Triggers(sent).Any(l => l.Value.EndsWith(" D042,100;")), 2000));
      Assert.Equal(Rig.Form.color_encours, Rig.Get(() => cues.Rows[row].Cells["lum_trig"].Style.BackColor));
      // Removes the added row so the cue grid is left as the test found it.
      Rig.Run(() => cues.Rows.RemoveAt(row));
    }

    [Fact]
    public void Interface_LostWhenItStopsAnswering_FoundAgainAfter()
    {
      Assert.True(Rig.WaitFor(() => Rig.Interface().status != SerialInterface.status_notfound, 10000));
      // While this file exists, the device stops answering.
      File.WriteAllText(Rig.Silent, "");
      try
      {
        Assert.True(Rig.WaitFor(() => Rig.Interface().status == SerialInterface.status_notfound, 10000));
        Assert.True(Rig.UiWaitFor(() => Rig.Field<Label>("lab_if_02").Text == "Déconnecté", 3000));
      }
      finally
      {
        File.WriteAllText(Rig.Split, ""); // its replies now come in two pieces
        File.Delete(Rig.Silent);
      }
      try
      {
        Assert.True(Rig.WaitFor(() => Rig.Interface().status != SerialInterface.status_notfound, 10000));
      }
      finally
      {
        File.Delete(Rig.Split);
      }

      // unplugged, a mode A interface plugged in its place, then the mode B one again
      Rig.Stop(Rig.Device);
      Assert.True(Rig.WaitFor(() => Rig.Interface().status == SerialInterface.status_notfound, 10000));
      DateTime plugged = DateTime.Now;
      Rig.StartDevice("A");
      try
      {
        // A device line ending in " K" after the plug time shows the program has talked to the new
        // mode A device.
        Assert.True(Rig.WaitFor(() => Rig.DeviceLines.Any(l => l.Key >= plugged && l.Value.EndsWith(" K")), 10000));
        // In mode A the serial number is read without its leading letter and the firmware mode is
        // 0.
        Assert.Equal(("0004242", 0), (Rig.Interface().port_sn, Rig.Interface().firmware_mode));
        Assert.True(Rig.WaitFor(() => Rig.Interface().status != SerialInterface.status_notfound, 3000));
      }
      finally
      {
        Rig.Stop(Rig.Device);
        Assert.True(Rig.WaitFor(() => Rig.Interface().status == SerialInterface.status_notfound, 10000));
        Rig.StartDevice();
      }
      Assert.True(Rig.WaitFor(() => Rig.Interface().firmware_mode == 1 && Rig.Interface().status != SerialInterface.status_notfound, 10000));
    }

    [Fact]
    public void Driver_IsInstalledByTheInstaller()
    {
      // Deleting the uninstall key is what makes IsDriverInstalled report false; the false
      // argument allows the key to be absent already.
      Rig.Run(() => Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\silabser", false));
      Assert.False(Rig.Get(() => Utils.IsDriverInstalled()));
      Rig.InstallDriver();
      Assert.True(Rig.Get(() => Utils.IsDriverInstalled()));
    }

    [Fact]
    public void Ntp_SyncsWithAServer_OrRetriesLater()
    {
      int port = Rig.FreePort();
      string conf = Path.Combine(Rig.Work, "chrony.conf");
      // "local stratum 8" lets chronyd serve its own clock, and "cmdport 0" turns off its command
      // port.
      File.WriteAllLines(conf, new[] { "port " + port, "bindaddress 127.0.0.1", "allow 127.0.0.1", "local stratum 8", "cmdport 0",
        "pidfile " + Path.Combine(Rig.Work, "chronyd.pid"), "driftfile " + Path.Combine(Rig.Work, "chrony.drift") });
      // -x keeps chronyd from changing the system clock, and -d keeps it in the foreground so
      // Rig.Stop can end it.
      Process chrony = Rig.Server("chronyd", "-x", "-d", "-u", "root", "-f", conf);
      try
      {
        Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + port);
        // Each attempt calls SyncWithNTP and waits up to 3 s, retried for up to 15 s while chronyd
        // starts.
        Assert.True(Rig.WaitFor(() =>
        {
          Rig.Call("SyncWithNTP");
          return Rig.UiWaitFor(() => Rig.Form.app_time_sync, 3000);
        }, 15000));
        // After sync the program's clock must agree with the system clock within ±1 s.
        Assert.InRange((MainForm.AccuTime() - DateTime.Now).TotalSeconds, -1, 1);
      }
      finally
      {
        Rig.Stop(chrony);
      }

      // A fresh free port has no server behind it, so this sync fails.
      Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + Rig.FreePort());
      Rig.Run(() => Rig.Form.app_time_sync = false);
      Rig.Call("SyncWithNTP");
      Assert.True(Rig.UiWaitFor(() => Rig.Form.tmr_NTP.Enabled, 5000));
      // A failed sync leaves the program unsynced and retries through tmr_NTP every 5000 ms.
      Assert.Equal((false, 5000), Rig.Get(() => (Rig.Form.app_time_sync, Rig.Form.tmr_NTP.Interval)));
      // Stops the retry timer before later tests.
      Rig.Run(() => Rig.Form.tmr_NTP.Enabled = false);
    }
  }
}

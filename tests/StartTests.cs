/*
 * These tests cover startup, opening a show, and the text and file formats of acts and cues. The
 * first test saves window bounds on close, then runs the startup tick and checks the log rotation,
 * the recent-shows menu and the restored window. It then checks the Retry loop for a missing
 * working folder, answered through Rig.Answer while the blocking call runs on a task. The other
 * tests check the act timeline, time text conversion, cue line parsing and a save and read round
 * trip.
 */
using Regie_Synchro2;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  public class StartTests
  {
    [Fact]
    public void Start_AfterClose_RotatesLog_FillsRecentMenu_RestoresWindow()
    {
      string download = Path.Combine(Rig.Work, "download");
      File.WriteAllText(Path.Combine(download, "log.txt"), "ancien journal");
      // The recent list holds one show that exists and one that does not; only the one that exists
      // should reach the menu.
      string kept = Rig.Show("Gardée");
      File.WriteAllLines(Path.Combine(Rig.Work, "recentregie.txt"), new[] { "Gardée|" + kept, "Perdue|perdue_20260101000000.rsrgi" });
      Rig.InstallDriver();
      Rig.Run(() =>
      {
        Rig.SetReg("instance_id", "0");
        Rig.Form.Bounds = new Rectangle(33, 44, 900, 600);
      });

      Rig.Calm("MainForm_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
      // The file stores top, left, width and height in that order, so Rectangle(33, 44, 900, 600)
      // gives 44, 33, 900, 600.
      Assert.Equal(new[] { "44", "33", "900", "600" }, File.ReadAllLines(Path.Combine(download, "forms_rem.txt")).Take(4));
      // Moves the window away so that its restore by the startup tick can be seen.
      Rig.Run(() => Rig.Form.Bounds = new Rectangle(0, 0, 500, 400));
      Rig.Call("tmr_Start_Tick", null, EventArgs.Empty);

      Assert.Equal(new Rectangle(33, 44, 900, 600), Rig.Get(() => Rig.Form.Bounds));
      // The old log is renamed to a log_*.txt file before the new log starts.
      Assert.Contains(Directory.GetFiles(download, "log_*.txt"), f => File.ReadAllText(f).Contains("ancien journal"));
      string log = File.ReadAllText(Path.Combine(download, "log.txt"));
      Assert.Contains("ouvert le", log);
      Assert.Contains("Machine = " + Environment.MachineName, log);
      ToolStripMenuItem recent = Rig.Field<ToolStripMenuItem>("MenuFichierRecentRegie");
      Assert.Equal(new[] { "Gardée" }, Rig.Get(() => recent.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
      Assert.True(Rig.Get(() => Rig.Form.bigChrono.Visible));
      // Keeps the NTP timer from running during later tests.
      Rig.Run(() => Rig.Form.tmr_NTP.Enabled = false);

      // a working folder not found: asked again on Retry until it is back
      string away = Path.Combine(Rig.Work, "ailleurs");
      Rig.Run(() => Rig.SetReg("rs_folder", away));
      try
      {
        // GetRSFolder blocks on its dialog, so it runs on a task while the test answers.
        Task start = Task.Run(() => Rig.Run(() => MainForm.AppSets.GetRSFolder()));
        // The first Retry finds the folder still absent, so the dialog is asked again.
        Rig.Answer(DialogResult.Retry);
        Rig.Answer(DialogResult.Retry, () => Directory.CreateDirectory(away));
        Assert.True(start.Wait(5000));
        Assert.Equal(away, Rig.Get(() => MainForm.AppSets.RsFolder));
      }
      finally
      {
        // Restores the working folder, both in the registry and in memory, for the other tests.
        Rig.Run(() => { Rig.SetReg("rs_folder", Rig.Work); MainForm.AppSets.RsFolder = Rig.Work; });
      }
    }

    [Fact]
    public void OpenShow_InShowMode_PutsEveryActsCuesOnTheShowTimeline()
    {
      string a = Rig.Act("Premier", 2, (0.5, "011", false, false));
      string b = Rig.Act("Second", 3, (0.25, "021", false, false), (1.5, "022", false, false));
      Rig.SetMode(Constants.mode_show);
      Rig.Call("OpenRegie", Rig.Show("Soirée", a, b));

      Assert.Equal(2, Rig.Get(() => MainForm.dgv_numero.Rows.Count));
      DataGridView cues = Rig.Form.dgv_lumiere;
      // Cue times are offset by the length of the acts before them: the second act starts at 2 s,
      // so 0.25 gives 2.25 and 1.5 gives 3.5.
      Assert.Equal(new[] { 0.5, 2.25, 3.5 }, Rig.Get(() => cues.Rows.Cast<DataGridViewRow>().Select(r => (double)r.Cells["lum_dtime"].Value).ToArray()));
      // The time column keeps the time within the act, not the time on the show timeline.
      Assert.Equal("00:00.250", Rig.Get(() => cues.Rows[1].Cells["lum_time"].Value));
      // The show lasts 2 + 3 = 5 s.
      Assert.Equal(5.0, Rig.Get(() => Rig.Form.duree_regie));
      Assert.True(Rig.UiWaitFor(() => MainForm.tx_cpt[0, 0].Text == "00:05", 2000));
      Assert.Equal(Rig.Form.color_encours, Rig.Get(() => MainForm.dgv_numero.Rows[0].Cells["name"].Style.BackColor));
    }

    [Fact]
    public void TimeText_BothWays()
    {
      // 3725.5 s is 1 h 2 min 5.5 s, shown with three decimals.
      Assert.Equal("1:02:05.500", Rig.Call("TimDoubleToString", 3725.5, 3));
      // With no decimals, 65.75 shows as "01:05", with the fraction dropped rather than rounded.
      Assert.Equal("01:05", Rig.Call("TimDoubleToString", 65.75, 0));
      // The value comes back through args[1], and a comma is accepted as the decimal mark.
      object[] args = { "1:02:05,5", 0.0 };
      Assert.True((bool)Rig.CallOn(Rig.Form, "TimStringToDouble", args));
      Assert.Equal(3725.5, (double)args[1], 6);
      args = new object[] { "90", 0.0 };
      Assert.True((bool)Rig.CallOn(Rig.Form, "TimStringToDouble", args));
      Assert.Equal(90, (double)args[1]);
      Assert.False((bool)Rig.Call("TimStringToDouble", "1:x2", 0.0));
    }

    [Fact]
    public void CueLine_ReadWhole_AndUnreadableTimeMarked()
    {
      MainForm.Ligne_lumiere cue = (MainForm.Ligne_lumiere)Rig.Call("GetLigneLum", "Face;1;012;" + Rig.Bits(12.5) + ";1;", 60.0);
      // The cue time is added to the act offset, so 12.5 + 60 gives 72.5.
      Assert.Equal(("Face", true, "012", "00:12.500", 72.5, true), (cue.comm, cue.bo, cue.trig, cue.time, cue.dtime, cue.attente));
      cue = (MainForm.Ligne_lumiere)Rig.Call("GetLigneLum", "Face;0;012;abc;0;", 60.0);
      // An unreadable time is marked "erreur" and leaves the cue at the act offset, 60.
      Assert.Equal(("erreur", "000", 60.0, false), (cue.time, cue.trig, cue.dtime, cue.bo));
    }

    [Fact]
    public void SaveNumero_ThenReadLumiere_GivesTheSameCues()
    {
      string act = Rig.Act("Aller", 4, (0.5, "001", true, false), (3.25, "200", false, true));
      Rig.SetMode(Constants.mode_edit);
      Rig.Run(() =>
      {
        Rig.Calm("ClearRegie");
        Rig.Call("ReadNumero", act);
        // Selecting the act row lets SaveNumero know which act to write.
        MainForm.dgv_numero.CurrentCell = MainForm.dgv_numero.Rows[0].Cells["name"];
      });
      DataGridView cues = Rig.Form.dgv_lumiere;
      Func<string[]> rows = () => Rig.Get(() => cues.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray());
      string[] before = rows();
      Assert.Equal(2, before.Length);

      Rig.Call("SaveNumero");
      // Clearing the grid before ReadLumiere means that the rows compared come only from the saved
      // file.
      Rig.Run(() => cues.Rows.Clear());
      Rig.Call("ReadLumiere", act, 0.0);
      Assert.Equal(before, rows());

      // a cue without its blackout value: the save fails and leaves the act file as it was
      string[] saved = File.ReadAllLines(Path.Combine(Rig.Work, act));
      Rig.Run(() => cues.Rows[1].Cells["is_bo"].Value = null);
      // The failed save shows a message box, so it runs on a task while Rig.Answer presses OK.
      Task save = Task.Run(() => Rig.Call("SaveNumero"));
      Rig.Answer(DialogResult.OK);
      Assert.True(save.Wait(5000));
      Assert.Equal(saved, File.ReadAllLines(Path.Combine(Rig.Work, act)));
    }
  }
}

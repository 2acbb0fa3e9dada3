using Regie_Synchro2;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  public class WindowsTests
  {
    [Fact]
    public void Maintenance_DeletesShowAlone_AndActWithItsAudio()
    {
      string show = Rig.Show("À jeter");
      File.WriteAllLines(Path.Combine(Rig.Work, "recentregie.txt"), new[] { "À jeter|" + show });
      Rig.Call("MakeMenuLastRegies");
      string act = Rig.Act("Numéro à jeter", 1);
      // The act file's second line names its audio file, which is deleted along with the act.
      string audio = File.ReadAllLines(Path.Combine(Rig.Work, act))[1];

      // Key 3 lists shows and key 2 lists acts.
      foreach ((int cle, string name) in new[] { (3, "À jeter"), (2, "Numéro à jeter") })
      {
        OpenNumerosDialog dlg = Rig.Get(() => new OpenNumerosDialog { cle = cle });
        Rig.CallOn(dlg, "ListerFichiers");
        ListBox list = Rig.Field<ListBox>("lst_fichiers", dlg);
        Rig.Run(() => list.SelectedIndex = list.Items.IndexOf(name));
        Rig.CallOn(dlg, "SupprimerSelection");
        // Deleting a show changes the dialog key to 33; deleting an act leaves it at 2.
        Assert.Equal(cle == 3 ? 33 : 2, Rig.Get(() => dlg.cle));
        Rig.Run(() => dlg.Dispose());
      }

      Assert.False(File.Exists(Path.Combine(Rig.Work, show)));
      Assert.False(File.Exists(Path.Combine(Rig.Work, act)));
      Assert.False(File.Exists(Path.Combine(Rig.Work, audio)));
      Rig.Call("MakeMenuLastRegies");
      // Once the show is deleted, the rebuilt recent menu is empty.
      Assert.Equal(0, Rig.Get(() => Rig.Field<ToolStripMenuItem>("MenuFichierRecentRegie").DropDownItems.Count));
    }

    [Fact]
    public void SendEmail_ReachesTheServer_OrLogsTheRefusal()
    {
      int port = Rig.FreePort();
      // The debugging server prints each message to stdout; -u unbuffers that output so lines
      // arrive as they are printed.
      Process smtp = Rig.Server("python3", "-u", "-W", "ignore", "-m", "smtpd", "-n", "-c", "DebuggingServer", "127.0.0.1:" + port);
      StringBuilder received = new StringBuilder();
      // Output events come on another thread, so the buffer is locked.
      smtp.OutputDataReceived += (s, e) => { lock (received) received.AppendLine(e.Data); };
      smtp.BeginOutputReadLine();
      string attachment = Path.Combine(Rig.Work, "piece.txt");
      File.WriteAllText(attachment, "contenu joint");
      object monitor = Rig.Field<object>("RemMon");
      // Points the mail settings at the local server's port.
      Rig.Run(() => Rig.SetReg("smtp_port", port));
      Assert.True(Rig.WaitFor(() => { try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); return true; } catch { return false; } }, 5000));

      ((Task)Rig.CallOn(monitor, "SendEmail", "Rapport du soir", "Tout va bien", attachment, "suivi@example.org")).Wait();
      // The debugging server prints "END MESSAGE" after each message, so the whole message has
      // arrived.
      Assert.True(Rig.WaitFor(() => { lock (received) return received.ToString().Contains("END MESSAGE"); }, 5000));
      string text = received.ToString();
      Assert.Contains("Subject: Rapport du soir", text);
      Assert.Contains("To: suivi@example.org", text);
      Assert.Contains("Tout va bien", text);
      Assert.Contains("filename=piece.txt", text);
      // With the server stopped, the next send is refused and the refusal is logged.
      Rig.Stop(smtp);

      ((Task)Rig.CallOn(monitor, "SendEmail", "Refusé", "x", "", "suivi@example.org")).Wait();
      Assert.Contains("E-mail 'Refusé' non envoyé", Rig.Get(() => MainForm.AppSets.LogString));
    }

    [Fact]
    public void Chrono_ShowsTheActCounters_WhereItWasLeft()
    {
      Rig.Run(() =>
      {
        // Stops the counter timer so that it does not overwrite the texts set below.
        Rig.Form.tmr_Cpt.Enabled = false;
        MainForm.tx_cpt[1, 1].Text = "00:42.5";
        MainForm.tx_cpt[1, 2].Text = "01:10";
        MainForm.forms_rem.chrono_left = 120;
        MainForm.forms_rem.chrono_top = 130;
        MainForm.forms_rem.chrono_width = 310;
        MainForm.forms_rem.chrono_height = 160;
      });
      FormBigChrono chrono = Rig.Get(() => new FormBigChrono(700, 20));
      try
      {
        Rig.Run(() => chrono.Show());
        Label position = Rig.Field<Label>("lab_position", chrono), remaining = Rig.Field<Label>("lab_restant", chrono);
        // what the act counters show, even if a player event of an earlier test wrote them since
        Assert.True(Rig.UiWaitFor(() => position.Text != "" && position.Text == MainForm.tx_cpt[1, 1].Text && remaining.Text == MainForm.tx_cpt[1, 2].Text, 2000));
        // The chrono opens at the bounds stored in forms_rem.
        Assert.Equal(new System.Drawing.Rectangle(120, 130, 310, 160), Rig.Get(() => chrono.Bounds));
      }
      finally
      {
        // Restarts the counter timer for later tests.
        Rig.Run(() => { chrono.Dispose(); Rig.Form.tmr_Cpt.Enabled = true; });
      }
    }
  }
}

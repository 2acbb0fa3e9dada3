/*
 * Drives the main window's editing features end to end through Rig: each test writes act or show
 * files into the shared working folder, calls the window's private handlers on its UI thread, then
 * checks both the grids and the files the program wrote. All tests share one window, so each one
 * first sets the mode and empties the show. Rig.Calm is used where a call could otherwise stop on
 * a question about unsaved changes left by an earlier step.
 */
using Regie_Synchro2;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  public class MenuTests
  {
    private static string[] Lines(string file) => File.ReadAllLines(Path.Combine(Rig.Work, file));

    /// <summary>
    /// Puts the window in edit mode, empties the show, loads the one act and makes its first row
    /// current, so that later calls such as SaveNumero work on that act.
    /// </summary>
    private static void EditAct(string act)
    {
      Rig.SetMode(Constants.mode_edit);
      Rig.Run(() =>
      {
        Rig.Calm("ClearRegie");
        Rig.Call("ReadNumero", act);
        MainForm.dgv_numero.CurrentCell = MainForm.dgv_numero.Rows[0].Cells["name"];
      });
    }

    [Fact]
    public void Show_SaveAs_Rename_Close_AndOpenAgain()
    {
      string act = Rig.Act("Valse", 1);
      EditAct(act);
      Rig.Call("SaveRegieSous", "Tournée", "Tournee_20260101000001.rsrgi");
      // A show file holds the show's name on its first line, then one act file name per line.
      Assert.Equal(new[] { "Tournée", act }, Lines("Tournee_20260101000001.rsrgi"));

      Rig.Call("SaveRegieSous", "Copie", "Copie_20260101000002.rsrgi");
      Rig.Call("RenommerRegie", "Copie du soir");
      Assert.Equal(new[] { "Tournée", act }, Lines("Tournee_20260101000001.rsrgi"));
      Assert.Equal(new[] { "Copie du soir", act }, Lines("Copie_20260101000002.rsrgi"));
      // The recent list puts the latest show first, each line as name|file, so the renamed copy
      // comes before the first show.
      Assert.Equal(new[] { "Copie du soir|Copie_20260101000002.rsrgi", "Tournée|Tournee_20260101000001.rsrgi" }, Lines("recentregie.txt").Take(2));
      Assert.StartsWith("Copie du soir - ", Rig.Get(() => Rig.Form.Text));

      Rig.Calm("MenuFichierFermerRegie_Click", null, EventArgs.Empty);
      // Closing the show leaves no act row and no show file.
      Assert.Equal((0, null), Rig.Get(() => (MainForm.dgv_numero.Rows.Count, Rig.Form.file_regie)));
      Rig.Call("OpenRegie", Path.Combine(Rig.Work, "Tournee_20260101000001.rsrgi"));
      Assert.Equal(("Tournée", "Tournee_20260101000001.rsrgi", 1), Rig.Get(() => (Rig.Form.name_regie, Rig.Form.file_regie, MainForm.dgv_numero.Rows.Count)));
    }

    [Fact]
    public void NewAct_FromAWav_AndACopyOfIt()
    {
      Rig.SetMode(Constants.mode_edit);
      string wav = Path.Combine(Path.GetTempPath(), "ouverture.wav");
      // Rig.Wav writes 8000 bytes a second, so 2.5 s gives a 20000-byte data chunk, and 20000 /
      // 8000 = 2.5 is the duration the act must show.
      Rig.Wav(wav, 2.5);
      Rig.Run(() =>
      {
        Rig.Calm("ClearRegie");
        Rig.Call("AddNumero", "Ouverture", wav);
      });

      DataGridViewRow row = Rig.Get(() => MainForm.dgv_numero.Rows[0]);
      (string file, string audio, double duration) = Rig.Get(() => ((string)row.Cells["num_file"].Value, (string)row.Cells["aud_file"].Value, (double)row.Cells["duration"].Value));
      Assert.Equal(2.5, duration);
      Assert.Equal(Path.GetFileNameWithoutExtension(file) + ".wav", audio);
      Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(Path.Combine(Rig.Work, audio)));
      // An act file holds the name, the audio file name, the duration as the bits of the double,
      // then the line checked here.
      Assert.Equal(new[] { "Ouverture", audio, Rig.Bits(2.5), "Ouverture;0;000;0;0;" }, Lines(file));
      // requested, or already pending if the program's save timer has ticked since
      Assert.Contains(Rig.Get(() => MainForm.AppSets.SaveRegieState), new[] { Constants.save_state_requested, Constants.save_state_pending });

      // The new cue row carries the act's unitag so that SaveNumero writes it into this act; the
      // act added next with no audio must get its own audio file but the same lines after the
      // second.
      Rig.Run(() => Rig.Form.dgv_lumiere.Rows.Add("Face", false, "00:01.000", false, "012", 1.0, row.Cells["unitag"].Value));
      Rig.Call("SaveNumero");
      Rig.Calm("AddNumero", "Ouverture bis", "");
      DataGridViewRow copy = Rig.Get(() => MainForm.dgv_numero.Rows[1]);
      (string copy_file, string copy_audio) = Rig.Get(() => ((string)copy.Cells["num_file"].Value, (string)copy.Cells["aud_file"].Value));
      Assert.NotEqual(audio, copy_audio);
      Assert.True(File.Exists(Path.Combine(Rig.Work, copy_audio)));
      Assert.Equal(Lines(file).Skip(2), Lines(copy_file).Skip(2));
      Assert.Equal("Ouverture bis", Lines(copy_file)[0]);
    }

    [Fact]
    public void Acts_CutPaste_AndDragToReorder()
    {
      Rig.SetMode(Constants.mode_edit);
      string[] acts = { Rig.Act("A", 1), Rig.Act("B", 1), Rig.Act("C", 1) };
      DataGridView grid = Rig.Get(() => MainForm.dgv_numero);
      Func<string> order = () => Rig.Get(() => string.Concat(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["name"].Value)));
      Rig.Run(() =>
      {
        Rig.Calm("ClearRegie");
        foreach (string act in acts) Rig.Call("ReadNumero", act);
        grid.CurrentCell = grid.Rows[2].Cells["name"];
      });
      // Cutting the third act (C) leaves AB; pasting while the first row is current puts C above
      // it, giving CAB.
      Rig.Calm("coupertoolStripMenuItem1_Click", null, EventArgs.Empty);
      Assert.Equal("AB", order());
      Rig.Run(() => grid.CurrentCell = grid.Rows[0].Cells["name"]);
      Rig.Calm("collertoolStripMenuItem1_Click", null, EventArgs.Empty);
      Assert.Equal("CAB", order());

      // drag the last act onto the first, the Alt key held as the drop asks
      System.Drawing.Rectangle last = Rig.Get(() => grid.GetCellDisplayRectangle(0, 2, false)), first = Rig.Get(() => grid.GetCellDisplayRectangle(0, 0, false));
      // MouseDown on the last row (B) starts the drag; DragOver and DragDrop then get the same
      // arguments, whose key state 32 is the Alt key. Dropping B onto C, the first row, puts it in
      // front of C, giving BCA.
      Rig.Call("dgv_numero_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, last.X + 5, last.Y + 5, 0));
      System.Drawing.Point drop = Rig.Get(() => grid.PointToScreen(new System.Drawing.Point(first.X + 5, first.Y + 5)));
      DragEventArgs e = new DragEventArgs(new DataObject(Rig.Get(() => grid.Rows[2])), 32, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.None);
      Rig.Call("dgv_numero_DragOver", null, e);
      Rig.Calm("dgv_numero_DragDrop", null, e);
      Assert.Equal("BCA", order());
    }

    [Fact]
    public void Mode_EditionThenSpectacle_WithoutPassword()
    {
      // An empty password lets the switch to edit mode go through without asking for one.
      Rig.Run(() => Rig.SetReg("password", ""));
      Rig.SetMode(Constants.mode_show);
      Label mode = Rig.Field<Label>("lab_mode");
      ToolStripMenuItem acts = Rig.Field<ToolStripMenuItem>("MenuMainNumero");

      Rig.Calm("MenuModeEdition_Click", null, EventArgs.Empty);
      Assert.Equal((Constants.mode_edit, "Edition", true), Rig.Get(() => (MainForm.AppSets.ModeEnCours, mode.Text, acts.Enabled)));
      Assert.True(Rig.Get(() => Rig.Field<ToolStripMenuItem>("MenuModeEdition").Checked));

      Rig.Calm("MenuModeSpectacle_Click", null, EventArgs.Empty);
      Assert.Equal((Constants.mode_show, "Spectacle", false), Rig.Get(() => (MainForm.AppSets.ModeEnCours, mode.Text, acts.Enabled)));
      Assert.True(Rig.Get(() => Rig.Field<ToolStripMenuItem>("MenuModeSpectacle").Checked));
    }

    [Fact]
    public void CueEdit_StoresTimeAndTrigger_AndTheSaveWritesThem()
    {
      // One cue at 0.5 s with trigger 001, no wait and no blackout.
      string act = Rig.Act("Tango", 3, (0.5, "001", false, false));
      EditAct(act);
      DataGridView cues = Rig.Form.dgv_lumiere;
      int time = Rig.Get(() => cues.Columns["lum_time"].Index), trig = Rig.Get(() => cues.Columns["lum_trig"].Index);

      // Each edit is followed by CellEndEdit, which turns "0:01,5" into "00:01.500" with 1.5 s in
      // lum_dtime, and "7" into "007".
      Rig.Run(() => cues.Rows[0].Cells["lum_time"].Value = "0:01,5");
      Rig.Call("dgv_lumiere_CellEndEdit", null, new DataGridViewCellEventArgs(time, 0));
      Rig.Run(() => cues.Rows[0].Cells["lum_trig"].Value = "7");
      Rig.Call("dgv_lumiere_CellEndEdit", null, new DataGridViewCellEventArgs(trig, 0));

      Assert.Equal(("00:01.500", 1.5, "007"), Rig.Get(() => ((string)cues.Rows[0].Cells["lum_time"].Value, (double)cues.Rows[0].Cells["lum_dtime"].Value, (string)cues.Rows[0].Cells["lum_trig"].Value)));
      Rig.Call("SaveNumero");
      Assert.Equal("cue 001;0;007;" + Rig.Bits(1.5) + ";0;", Lines(act)[3]);
    }
  }
}

/*
 * These tests play built shows in show mode and check which cues go out and when. Each test builds
 * acts of timed cues with Rig.Show and Rig.Act and starts them through Play. Play waits until the
 * player is idle and the serial interface is found, sets chaining, the wait timeout and the light
 * mode on the UI thread, then presses Play and returns the press time. Sent and At read the
 * triggers logged since that time. WaitForTheEnd lets each show finish, so the next test finds the
 * player idle.
 */
using Regie_Synchro2;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
  public class ShowTests
  {
    // Opens the show in Spectacle mode and presses Play; returns when it was pressed.
    private static DateTime Play(string show, bool chain, double timeout = 10, Action prepare = null)
    {
      // A status of 0 means an earlier test's show has ended, so its cues cannot appear in this
      // test's log.
      Assert.True(Rig.UiWaitFor(() => Rig.Form.player_spec_status == 0, 15000));
      // Without a found interface no trigger reaches the log, and every timing assertion would
      // fail.
      Assert.True(Rig.WaitFor(() => Rig.Interface().status != SerialInterface.status_notfound, 10000));
      Rig.SetMode(Constants.mode_show);
      Rig.Calm("OpenRegie", show);
      Rig.Run(() =>
      {
        Rig.Field<CheckBox>("chkEnchaine").Checked = chain;
        MainForm.AppSets.TimeOutRetard = timeout;
        // Clears any delay left by an earlier test, so a wait cue starts from the off state.
        MainForm.AppSets.LumRetard = Constants.lum_retard_off;
        // Cues are sent only in automatic mode; ManualMode_OnlyHighlightsTheCues shows that manual
        // mode only highlights them.
        MainForm.AppSets.ModeLum = Constants.lum_auto;
        prepare?.Invoke();
      });
      // the player has loaded the act, as before an operator's click
      Assert.True(Rig.UiWaitFor(() => PlayState() == "wmppsStopped", 2000));
      // Gives the loaded act a short margin before the press that starts the clock.
      System.Threading.Thread.Sleep(300);
      DateTime start = DateTime.Now;
      Rig.Call("btn_Play_Click", null, EventArgs.Empty);
      return start;
    }

    // The player's state, by name: its type is embedded in the program and not visible here.
    private static string PlayState()
    {
      object player = typeof(MainForm).GetField("player").GetValue(null);
      return player.GetType().GetField("playState").GetValue(player).ToString();
    }

    /// <summary>
    /// Keeps the three characters after the leading letter of each trigger's second word, for
    /// example "D042,100;" gives "042".
    /// </summary>
    private static string[] Sent(DateTime since) => Rig.Triggers(since).Select(l => l.Value.Split(' ')[1].Substring(1, 3)).ToArray();

    private static double At(DateTime since, string trig) =>
      (Rig.Triggers(since).First(l => l.Value.Contains(" D" + trig + ",")).Key - since).TotalSeconds;

    private static void WaitForTheEnd() => Assert.True(Rig.UiWaitFor(() => Rig.Form.player_spec_status == 0, 15000));

    [Fact]
    public void Play_SendsTheCuesOnTime_AndChainsToTheNextAct()
    {
      string show = Rig.Show("Gala", Rig.Act("Un", 2, (0.5, "011", false, false), (1.5, "012", false, false)), Rig.Act("Deux", 2, (0.5, "021", false, false)));
      DateTime start = Play(show, true);
      Assert.True(Rig.UiWaitFor(() => Rig.Form.player_spec_status == 1 && PlayState() == "wmppsPlaying", 2000));

      // "021" sits 0.5 s into the second act, which follows a 2 s act, so it is expected at about
      // 2.5 s, inside 2.3 to 4.0.
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("021"), 8000));
      Assert.Equal(new[] { "011", "012", "021" }, Sent(start));
      Assert.InRange(At(start, "011"), 0.3, 1.5);
      Assert.InRange(At(start, "012"), 1.3, 2.5);
      Assert.InRange(At(start, "021"), 2.3, 4.0);
      WaitForTheEnd();
      // After the last act ends, the act index returns to the first act.
      Assert.Equal(0, Rig.Get(() => Rig.Form.index_numero));
    }

    [Fact]
    public void ChainingOff_TheNextActWaitsForPlay()
    {
      string show = Rig.Show("Gala", Rig.Act("Un", 1, (0.2, "013", false, false)), Rig.Act("Deux", 1, (0.3, "023", false, false)));
      DateTime start = Play(show, false);
      // With chaining off, the player stops after act one and waits with act two loaded but not
      // playing.
      Assert.True(Rig.UiWaitFor(() => Rig.Form.b_waiting_next, 5000));
      Assert.Equal((1, "wmppsReady"), Rig.Get(() => (Rig.Form.index_numero, PlayState())));
      Assert.Equal(new[] { "013" }, Sent(start));

      Rig.Call("btn_Play_Click", null, EventArgs.Empty);
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("023"), 3000));
      Assert.Equal(new[] { "013", "023" }, Sent(start));
      WaitForTheEnd();
    }

    [Fact]
    public void WaitCue_HoldsUntilTheTimeout_OrTheDelayButton()
    {
      string show = Rig.Show("Gala", Rig.Act("Attentes", 4, (0.3, "031", true, false), (0.5, "032", false, false), (2.0, "033", true, false)));
      // The timeout is 1.0 s, so wait cue "031" at 0.3 s goes out at about 1.3 s; the assertion
      // needs at least 1.2 s.
      DateTime start = Play(show, true, 1.0);
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("032"), 4000));
      Assert.True(At(start, "031") >= 1.2);
      Assert.Equal(new[] { "031", "032" }, Sent(start));

      Assert.True(Rig.UiWaitFor(() => MainForm.AppSets.LumRetard == Constants.lum_retard_prog_on, 3000));
      // The delay button turns red while the wait cue "033" is held.
      Assert.True(Rig.UiWaitFor(() => Rig.Form.btn_Retarde_Lum.BackColor == Color.Red, 1500));
      Rig.Call("btn_Retarde_Lum_Click", null, EventArgs.Empty);
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("033"), 500));
      // The button releases "033" earlier than the 1.0 s timeout after 2.0 s would.
      Assert.True(At(start, "033") < 2.9);
      WaitForTheEnd();
    }

    [Fact]
    public void Blackout_JumpsToTheFirstCueOfTheActMarkedNext()
    {
      string show = Rig.Show("Gala", Rig.Act("Un", 1.5, (0.3, "041", false, true), (0.9, "042", false, false)),
        Rig.Act("Deux", 1.5, (0.2, "051", false, false)), Rig.Act("Trois", 1.5, (0.2, "061", false, false), (0.5, "062", false, false)));
      DateTime start = Play(show, true, prepare: () =>
      {
        // Index 2 selects the third act, "Trois", which the menu click then marks as the next act.
        Rig.SetField("index_dgv_numero", 2);
        Rig.Call("cMenu3DefSuivant_Click", null, EventArgs.Empty);
      });

      // the blackout sends the first cue of the act marked next at once, the rest of its act is
      // skipped, and that act follows with its next cue
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("062"), 6000));
      Assert.Equal(new[] { "061", "062" }, Sent(start));
      // Blackout cue "041" at 0.3 s brings "061" within 0.1 to 1.2 s; "041" itself never appears
      // in the log.
      Assert.InRange(At(start, "061"), 0.1, 1.2);
      Assert.InRange(At(start, "062"), 1.6, 3.5);
      WaitForTheEnd();
    }

    [Fact]
    public void SeekingBack_ResendsTheCueInForce_UnlessTheScrollIsLocked()
    {
      string show = Rig.Show("Gala", Rig.Act("Un", 3, (0.3, "081", false, false), (1.0, "082", false, false), (2.8, "083", false, false)));
      DateTime start = Play(show, true, prepare: () => Rig.SetField("AudioScroll", CheckState.Checked));
      Assert.True(Rig.WaitFor(() => Sent(start).Contains("082"), 3000));
      Rig.Call("ScrollPlayScroll", null, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
      // While AudioScroll is checked, the decrement leaves the position past 0.5 s.
      Assert.True(Rig.Get(() => MainForm.player.controls.currentPosition) > 0.5);

      Rig.SetField("AudioScroll", CheckState.Unchecked);
      // The scroll value must be at least 1 so that a decrement has room to move back.
      Assert.True(Rig.UiWaitFor(() => Rig.Form.scroll_play.Value >= 1, 1000));
      Rig.Call("ScrollPlayScroll", null, new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
      Rig.Call("ScrollPlayScroll", null, new ScrollEventArgs(ScrollEventType.EndScroll, 0));
      Assert.True(Rig.WaitFor(() => Sent(start).Length >= 3, 1000));
      // After seeking back before 1.0 s, the cue in force there, "081", is sent again.
      Assert.Equal(new[] { "081", "082", "081" }, Sent(start).Take(3));
      WaitForTheEnd();
      // Puts the lock back in the state the other tests expect.
      Rig.SetField("AudioScroll", CheckState.Checked);
    }

    [Fact]
    public void ManualMode_OnlyHighlightsTheCues()
    {
      string show = Rig.Show("Gala", Rig.Act("Un", 1, (0.2, "071", false, false)));
      DateTime start = Play(show, true, prepare: () => Rig.Call("btn_Manuel_Lum_Click", null, EventArgs.Empty));

      Assert.True(Rig.UiWaitFor(() => Rig.Form.dgv_lumiere.Rows[0].Cells["lum_trig"].Style.BackColor == Color.LightGray, 3000));
      WaitForTheEnd();
      Assert.Empty(Sent(start));
      // Restores automatic mode so later tests send their cues.
      Rig.Call("btn_Auto_Lum_Click", null, EventArgs.Empty);
    }
  }
}

/*
 * Runs a show from WinForms timers and one Windows Media Player instance. The constructor builds
 * shared state, and tmr_Start_Tick runs the one-time startup. Show time is duree_finished plus the
 * player position. tmr_Lumiere_Tick compares it with each light cue's lum_dtime and fires the cues
 * in order. A wait cue pauses them until a delay runs out. When a track stops,
 * PlayerPlayStateChange picks the next numero (the row painted color_next, or the following row)
 * and arms tmr_PlayNext, or it ends the show. The back colours of the name cells in dgv_numero are
 * the stored state that marks the current and next numeros.
 */
using GuerrillaNtp;
using MailKit;
using MailKit.Net.Smtp;
using MimeKit;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Regie_Synchro2
{
    public partial class MainForm : Form
    {
        public Timer tmr_Cpt;
        public Timer tmr_Alive;
        public Timer tmr_Start;
        public Timer tmr_Lumiere;
        public Timer tmr_PlayNext;
        public Timer tmr_ClignoAttente;
        public Timer tmr_Cligno_Enchaine;
        public Timer tmr_CheckUpdate;
        public Timer tmr_Check_Lumiere;
        public Timer tmr_NTP;
        /// <summary>
        /// Set at construction and again by each successful NTP query, at the same moment
        /// app_stpwatch restarts, so the two describe the same instant.
        /// </summary>
        public static DateTime app_time;
        /// <summary>
        /// True only after an NTP query has succeeded; the open and end-of-show log texts append
        /// "NTP sync" or "NTP not sync" from it.
        /// </summary>
        public bool app_time_sync = false;
        public FormBigChrono bigChrono;

        public Panel pan_if;
        public Label lab_if_02;
        public Label lab_if_03;

        /// <summary>
        /// Row the regie returns to when the last numero of a show finishes, through
        /// InitRegie(index_start_numero).
        /// </summary>
        public int index_start_numero = 0;
        /// <summary>
        /// Set by SetDgvLumiereRegie to the first dgv_lumiere row built for the start numero, and
        /// left at -1 when there are no numeros.
        /// </summary>
        public int index_start_lumiere = 0;
        public static DataGridView dgv_numero;
        public DataGridView dgv_lumiere;
        public HScrollBar scroll_play;
        public bool scroll_rev = false;
        /// <summary>
        /// True while the position bar is being dragged, so tmr_Cpt_Tick stops writing the player
        /// position into the bar and fighting the user.
        /// </summary>
        public bool scroll_play_moving = false;
        public Button btn_Play;
        /// <summary>
        /// Raised by LoadPlayer before a silent play; the next Playing event copies the media
        /// duration into the numero counters, stops the player and lowers the flag.
        /// </summary>
        public bool load_url_player = false;
        public Button btn_Auto_Lum;
        public Button btn_Manuel_Lum;
        public Button btn_Retarde_Lum;
        public Button btn_Premier_Lum;
        public Label lab_warn_num;
        public Label lab_warn_regie;
        public Panel pan_Infos;
        private ToolStripMenuItem modeMainMenuItem;
        public TextBox tx_Infos;
        public Button btn_Update;
        private ToolStripMenuItem MenuFichierRegieOpen;
        private ToolStripMenuItem MenuAideCheckForUpdate;
        private ToolStripMenuItem MenuFichierRecentRegie;
        private ToolStripMenuItem cMenu3SetStartNumero;
        private ToolStripMenuItem cMenu3DefSuivant;
        private SerialInterface Interface_Usb;
        private RemoteMonitor RemMon;

        public bool force_closing = false;
        public bool wait_for_player_stop = false;

        /// <summary>
        /// Sum of every numero's duration, returned by SetDgvLumiereRegie; tmr_Cpt_Tick shows it
        /// and subtracts show time from it to get the remaining time.
        /// </summary>
        public double duree_regie = 0;
        public string name_regie = "";
        /// <summary>
        /// Delay in milliseconds between the end of one numero and the start of the next through
        /// tmr_PlayNext; read from the registry with 10 as default.
        /// </summary>
        public int timing_audio = 0;

        /// <summary>
        /// Row of dgv_numero that is loaded or playing; PlayerPlayStateChange moves it forward at
        /// each stop during a show.
        /// </summary>
        public int index_numero = 0;
        /// <summary>
        /// Next dgv_lumiere row to fire; -1 or a value past the last row makes tmr_Lumiere_Tick
        /// disable its timer.
        /// </summary>
        public int index_lumiere = 0;

        /// <summary>
        /// When true, tmr_Lumiere_Tick skips sending the cue it reaches once, resets the flag, and
        /// still advances index_lumiere.
        /// </summary>
        public bool step_one_sent = false;
        /// <summary>
        /// Example: for the numero at row 2, with rows 0 and 1 lasting 120 s and 90 s, this holds
        /// 210 s.
        /// </summary>
        public double duree_finished = 0; // Durée terminée en fin du numéro en cours

        public Color color_encours;
        public Color color_next;

        public int player_spec_status = 0; // 0 = Stop, 1 = Lecture, 3 = Next, 4 = Fin

        public bool b_waiting_next = false;

        /// <summary>
        /// Only Checked is tested here: in show mode it makes ScrollPlayScroll ignore the position
        /// bar.
        /// </summary>
        public CheckState AudioScroll = CheckState.Indeterminate;

        /// <summary>
        /// Single player for the form; each numero replaces its URL, and every state change goes
        /// through PlayerPlayStateChange.
        /// </summary>
        public static WMPLib.WindowsMediaPlayer player;

        public static Stopwatch app_stpwatch;

        /// <summary>
        /// First index 0 holds the regie counters and 1 the current numero's counters; the second
        /// index is 0 for duration, 1 for position and 2 for remaining, as the constructor fills
        /// it.
        /// </summary>
        public static TextBox[,] tx_cpt = new TextBox[2, 3];

        /// <summary>
        /// Request flag: tmr_Cpt_Tick does the sort of dgv_lumiere by lum_dtime on its next tick
        /// and then clears it.
        /// </summary>
        public bool sort_dgv_lum = false;

        internal static AppSettings AppSets;
        internal static Forms_Rem forms_rem;

        public struct Recent_Regies
        {
            public string regie_name;
            public string regie_file;
        }

        public struct Ligne_lumiere
        {
            public string comm;
            public bool attente;
            public string time;
            public bool bo;
            public string trig;
            public double dtime;
        }

        private List<Recent_Regies> list_recent_regie = new List<Recent_Regies>();
        public string file_regie;
        public string titre_mainform = "";
        private string instance_id = "0";
        private bool disable_check_numsave = false;
        public int index_num_edit = -1; // -1 = aucun numéro en édition
        private List<DataGridViewRow> cut_rows = new List<DataGridViewRow>();
        private int index_dgv_numero = -1;
        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
        private int rowIndexFromMouseDown = -1;
        private int rowIndexOfItemUnderMouseToDrop = -1;

        /// <summary>
        /// The timer handlers in this class dereference AppSets, player, forms_rem, Interface_Usb
        /// and tx_cpt, all of which are created here.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            AppSets = new AppSettings();
            app_time = DateTime.Now;
            app_stpwatch = Stopwatch.StartNew();
            forms_rem = new Forms_Rem();
            player = new WMPLib.WindowsMediaPlayer();
            player.PlayStateChange += PlayerPlayStateChange;
            Interface_Usb = new SerialInterface();
            Interface_Usb.InitializeSerial();
            RemMon = new RemoteMonitor();
            // Must follow InitializeComponent, which creates the six counter text boxes placed in
            // this array.
            tx_cpt = new TextBox[,] { { tx_regie_duree, tx_regie_position, tx_regie_restant }, { tx_num_duree, tx_num_position, tx_num_restant } };
            color_encours = Color.LimeGreen;
            color_next = Color.Orange;
            titre_mainform = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;
            Text = titre_mainform;

            // Affichage développeur (1) : les colonnes internes des grilles sont visibles
            Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            // A missing value reads as 0, so the internal grid columns stay hidden unless the
            // registry holds exactly 1.
            bool affichage_dev = (int)rkey.GetValue("affichage", 0) == 1;
            rkey.Close();
            foreach (string col in new[] { "duration", "aud_file", "num_file", "unitag" }) dgv_numero.Columns[col].Visible = affichage_dev;
            dgv_lumiere.Columns["lum_dtime"].Visible = affichage_dev;
            dgv_lumiere.Columns["unitag"].Visible = affichage_dev;

            // Mono ne redessine pas une cellule dont le style change
            dgv_numero.CellStyleChanged += (s, e) => dgv_numero.InvalidateCell(e.ColumnIndex, e.RowIndex);
            dgv_lumiere.CellStyleChanged += (s, e) => dgv_lumiere.InvalidateCell(e.ColumnIndex, e.RowIndex);

            SetMode();
        }

        /// <summary>
        /// Unless an update launch set force_closing, asks about unsaved numero and regie changes
        /// first, then saves the window geometry and flushes the log.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!force_closing)
            {
                CheckNumSave();
                CheckRegieSave();
            }

            // With no RS folder there is nowhere to write the geometry file, so the method stops
            // here and the log is not flushed either.
            if (AppSets.RsFolder == "") return;

            // Position des fenêtres, relue par tmr_Start_Tick dans le même ordre
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            // bounds is RestoreBounds when the form is maximised or minimised, so the stored size
            // is the normal-state one to restore at the next start.
            forms_rem.main_top = bounds.Top;
            forms_rem.main_left = bounds.Left;
            forms_rem.main_width = bounds.Width;
            forms_rem.main_height = bounds.Height;
            // If the chrono window was never created, the chrono values already in forms_rem are
            // written back unchanged.
            if (bigChrono != null)
            {
                forms_rem.chrono_top = bigChrono.Top;
                forms_rem.chrono_left = bigChrono.Left;
                forms_rem.chrono_width = bigChrono.Width;
                forms_rem.chrono_height = bigChrono.Height;
                forms_rem.chrono_back_color = bigChrono.BackColor.ToArgb();
                forms_rem.chrono_text_color = bigChrono.ForeColor.ToArgb();
            }

            try
            {
                // Ten values, one per line, in the exact order tmr_Start_Tick reads them back;
                // changing the order on one side only would shift every field. A write failure is
                // ignored.
                File.WriteAllLines(Path.Combine(AppSets.RsFolder, "download", "forms_rem.txt"), new[] {
                    forms_rem.main_top, forms_rem.main_left, forms_rem.main_width, forms_rem.main_height,
                    forms_rem.chrono_top, forms_rem.chrono_left, forms_rem.chrono_width, forms_rem.chrono_height,
                    forms_rem.chrono_back_color, forms_rem.chrono_text_color }.Select(v => v.ToString()));
            }
            catch { }

            AppSets.FlushLog();
        }

        /// <summary>
        /// One-shot: the timer turns itself off, and only a failed query re-arms it at 5 s, so
        /// attempts repeat until one succeeds. SyncWithNTP returns at its first await, so this tick
        /// does not block.
        /// </summary>
        private void tmr_NTP_Tick(object sender, EventArgs e)
        {
            tmr_NTP.Enabled = false;
            SyncWithNTP();
        }

        /// <summary>
        /// Resets the show to begin at numero rowindex. It rebuilds the light grid, clears
        /// selections and sets duree_finished. It then paints the current row and plays that
        /// numero's audio muted so the file is loaded.
        /// </summary>
        private void InitRegie(int rowindex = 0)
        {
            duree_regie = SetDgvLumiereRegie(rowindex);

            dgv_numero.ClearSelection();
            dgv_numero.CurrentCell = null;
            dgv_lumiere.ClearSelection();
            dgv_lumiere.CurrentCell = null;

            index_numero = rowindex;
            duree_finished = 0; // Durée terminée en fin du numéro en cours

            // Sums the durations of the rows before rowindex and stops at the first row that is
            // not before it. Example: rowindex 2 with 120 s and 90 s above gives 210.
            for (int i = 0; i < dgv_numero.Rows.Count; i++)
            {
                if (i < rowindex)
                {
                    // The duration cell must hold a boxed double; any other type makes this cast
                    // throw.
                    duree_finished += (double)dgv_numero.Rows[i].Cells["duration"].Value;
                }
                else
                {
                    break;
                }
            }

            // Temporisation (apparement cela retarde car les Down, Up et Click sont décalés???)
            Stopwatch stw = new Stopwatch();
            stw.Start();
            // Pumps window messages during the 150 ms pause instead of freezing the UI.
            while (stw.ElapsedMilliseconds < 150)
            {
                Application.DoEvents();
            }

            // With an empty grid nothing is painted or loaded, but the numero save state is still
            // cleared.
            if (dgv_numero.Rows.Count != 0)
            {
                PaintCellNumeroEnCours(index_numero);

                // On joue (muet) pour charger le fichier et avoir sa durée
                if (player.playState == WMPLib.WMPPlayState.wmppsPlaying)
                {
                    player.controls.stop();
                    stw.Restart();
                    while (player.playState != WMPLib.WMPPlayState.wmppsStopped)
                    {
                        Application.DoEvents();
                        if (stw.ElapsedMilliseconds > 500) break;
                    }
                }

                // Each stop in this block raises PlayerPlayStateChange with the Stopped state,
                // which only advances numeros when player_spec_status is 1.
                player.URL = Path.Combine(AppSets.RsFolder, dgv_numero.Rows[index_numero].Cells["aud_file"].Value.ToString());
                player.settings.mute = true;
                player.controls.play();
                stw.Restart();
                // Waits until the position moves off zero, which shows the media has really
                // started, for at most 500 ms.
                while (player.controls.currentPosition == 0)
                {
                    Application.DoEvents();
                    if (stw.ElapsedMilliseconds > 500) break;
                }
                player.controls.stop();
                stw.Restart();
                while (player.playState != WMPLib.WMPPlayState.wmppsStopped)
                {
                    Application.DoEvents();
                    if (stw.ElapsedMilliseconds > 500) break;
                }
                // Unmuted only after the stop has been waited for, so the load stays silent.
                player.settings.mute = false;
            }

            AppSets.ClearSaveNum();
        }

        /// <summary>
        /// Rebuilds dgv_lumiere by calling ReadLumiere for each numero in grid order with the total
        /// of the earlier durations, and returns the full total. Example: durations 120, 90 and 60
        /// pass 0, 120 and 210 and return 270. With no numeros the light grid is left as it is and
        /// 0 is returned.
        /// </summary>
        private double SetDgvLumiereRegie(int rowindex)
        {
            double duree = 0;

            index_start_lumiere = -1;
            if (dgv_numero.Rows.Count != 0)
            {
                dgv_lumiere.Rows.Clear();
                for (int i = 0; i < dgv_numero.Rows.Count; i++)
                {
                    // Taken before this numero's cues are added, so it is the index of its first
                    // cue; the -1 test keeps the first match.
                    if (i == rowindex && index_start_lumiere == -1) index_start_lumiere = dgv_lumiere.Rows.Count;
                    ReadLumiere(dgv_numero.Rows[i].Cells["num_file"].Value.ToString(), duree);
                    duree += (double)dgv_numero.Rows[i].Cells["duration"].Value;
                }
            }

            return duree;
        }

        /// <summary>
        /// Seeks the player while the position bar is dragged and flags backward moves for the
        /// light cues.
        /// </summary>
        private void ScrollPlayScroll(object sender, ScrollEventArgs e)
        {
            if (AppSets.ModeEnCours == Constants.mode_show && AudioScroll == CheckState.Checked) return;

            // Every intermediate scroll event seeks the player at once, the bar value being in
            // seconds; EndScroll only lowers scroll_play_moving so tmr_Cpt_Tick drives the bar
            // again.
            if (e.Type != ScrollEventType.EndScroll)
            {
                scroll_play_moving = true;
                player.controls.currentPosition = e.NewValue;
            }
            else
            {
                scroll_play_moving = false;
            }

            // Any backward move raises scroll_rev, which tmr_Lumiere uses to step the cues back.
            // The bar still holds the old value here (Mono gives no OldValue).
            if (e.NewValue < scroll_play.Value)
            {
                scroll_rev = true;
            }
        }

        /// <summary>
        /// Reacts to player states. On Stopped during a show, it moves to the next numero or ends
        /// the show. On Playing after LoadPlayer, it reads the media duration and stops the player.
        /// </summary>
        private void PlayerPlayStateChange(int NewState)
        {
            int row = -1;

            if (NewState == (int)WMPLib.WMPPlayState.wmppsStopped)
            {
                // Stopped
                cMenu3DefSuivant.Enabled = true;
                // A stop raised while player_spec_status is not 1, such as the loads in InitRegie,
                // only re-enables the menu item.
                if (AppSets.ModeEnCours == Constants.mode_show && player_spec_status == 1)
                {
                    // on cherche le index_next
                    for (int i = 0; i < dgv_numero.Rows.Count; i++)
                    {
                        // The loop does not break, so if several rows carry color_next the last
                        // one wins; with none, index_numero simply moves to the following row.
                        if (dgv_numero.Rows[i].Cells["name"].Style.BackColor == color_next) row = i;
                    }

                    if (row != -1)
                    {
                        index_numero = row;
                    }
                    else
                    {
                        index_numero++;
                    }

                    // The next track is started by tmr_PlayNext after timing_audio ms rather than
                    // directly from inside this player event handler.
                    // Rows.Count plutôt que GetLastRow(None), qui rend -1 sous Mono
                    if (index_numero < dgv_numero.Rows.Count)
                    {
                        player.URL = Path.Combine(AppSets.RsFolder, dgv_numero.Rows[index_numero].Cells["aud_file"].Value.ToString());
                        // Counters show the upcoming numero's duration from the grid, position
                        // zero and remaining equal to duration before it starts.
                        tx_cpt[1, 0].Text = TimDoubleToString((double)dgv_numero.Rows[index_numero].Cells["duration"].Value, 0);
                        tx_cpt[1, 1].Text = TimDoubleToString(0, 1);
                        tx_cpt[1, 2].Text = tx_cpt[1, 0].Text;
                        tmr_PlayNext.Interval = timing_audio;
                        tmr_PlayNext.Enabled = true;
                    }
                    else
                    {
                        // Past the last row the show ends: enchaine blinking resumes, cues stop,
                        // menus return, and InitRegie loads the start numero again.
                        player_spec_status = 0;
                        tmr_Cligno_Enchaine.Enabled = true;
                        tmr_Lumiere.Enabled = false;
                        modeMainMenuItem.Enabled = true;
                        MenuFichierRegieOpen.Enabled = true;
                        MenuFichierRecentRegie.Enabled = true;
                        InitRegie(index_start_numero);
                        cMenu3SetStartNumero.Enabled = true;

                        // A failure to log or to send the end-of-show email is swallowed so the
                        // reset above still stands.
                        try
                        {
                            string ntpsync = " - NTP not sync";
                            if (app_time_sync) ntpsync = " - NTP sync";
                            string txt = "Lecture spectacle terminée le " + AccuTime().ToString("dd/MM/yyyy à HH:mm") + ntpsync + Environment.NewLine + "  Régie = " + name_regie;
                            AppSets.WriteLog(txt);
                            AppSets.FlushLog();
                            RemMon.SendEmail("Spectacle terminé", txt, Path.Combine(AppSets.RsFolder, "download", "log.txt"), "monitor@mailhost.example");
                        }
                        catch { }
                    }
                }
            }
            else if (NewState == (int)WMPLib.WMPPlayState.wmppsPlaying)
            {
                // Only the first Playing event after LoadPlayer is used. The duration is read once
                // playback has begun, and the player is stopped again.
                if(load_url_player)
                {
                    load_url_player = false;
                    tx_cpt[1, 0].Text = TimDoubleToString(player.currentMedia.duration, 0);
                    tx_cpt[1, 1].Text = TimDoubleToString(0, 1);
                    tx_cpt[1, 2].Text = tx_cpt[1, 0].Text;
                    player.controls.stop();
                }
            }
        }

        /// <summary>
        /// Marks one numero as next by clearing color_next from every name cell and painting it on
        /// index_next; -1 changes nothing. PlayerPlayStateChange and GetNextIndexBlackOut read this
        /// colour back.
        /// </summary>
        private void PaintCellNumeroEnSuivant(int index_next = -1)
        {
            if (index_next != -1)
            {
                for (int i = 0; i < dgv_numero.Rows.Count; i++)
                {
                    if(dgv_numero.Rows[i].Cells["name"].Style.BackColor == color_next) dgv_numero.Rows[i].Cells["name"].Style.BackColor = Color.Empty;
                }
                dgv_numero.Rows[index_next].Cells["name"].Style.BackColor = color_next;
            }
        }
        /// <summary>
        /// Clears every numero and light highlight, the color_next marker included. With a valid
        /// index it paints that numero color_encours, greys each light row with the same unitag,
        /// and scrolls the light grid to the first of them.
        /// </summary>
        private void PaintCellNumeroEnCours(int index = -1)
        {
            // Efface les numéros en cours
            for (int i = 0; i < dgv_numero.Rows.Count; i++)
            {
                dgv_numero.Rows[i].Cells["name"].Style.BackColor = Color.Empty;
            }

            // Efface la lumière en cours
            for (int i = 0; i < dgv_lumiere.Rows.Count; i++)
            {
                dgv_lumiere.Rows[i].Cells["lum_comm"].Style.BackColor = Color.Empty;
            }

            if (index != -1)
            {
                dgv_numero.Rows[index].Cells["name"].Style.BackColor = color_encours;
                int ind_lum = -1;
                for (int i = 0; i < dgv_lumiere.Rows.Count; i++)
                {
                    // Rows are matched on the text of their unitag cells; a null Value on either
                    // side makes ToString throw.
                    if (dgv_lumiere.Rows[i].Cells["unitag"].Value.ToString() == dgv_numero.Rows[index].Cells["unitag"].Value.ToString())
                    {
                        if (ind_lum == -1) ind_lum = i;
                        dgv_lumiere.Rows[i].Cells["lum_comm"].Style.BackColor = Color.LightGray;
                    }
                }

                if(ind_lum != -1)
                {
                    dgv_lumiere.FirstDisplayedScrollingRowIndex = ind_lum;
                }
            }
        }

        private void SetModeLum(int mode)
        {
            AppSets.ModeLum = mode;
            // Mode 1 is manual and mode 0 is automatic. Other values change the mode without
            // repainting the buttons.
            if (AppSets.ModeLum == Constants.lum_manuel)
            {
                btn_Manuel_Lum.BackColor = Color.Yellow;
                btn_Auto_Lum.BackColor = DefaultBackColor;
                // Set after BackColor because assigning BackColor turns visual-style painting off;
                // this restores the themed button look.
                btn_Auto_Lum.UseVisualStyleBackColor = true;
                btn_Premier_Lum.Enabled = false;
                btn_Retarde_Lum.Enabled = false;
            }
            else if (AppSets.ModeLum == Constants.lum_auto)
            {
                btn_Auto_Lum.BackColor = Color.YellowGreen;
                btn_Manuel_Lum.BackColor = DefaultBackColor;
                btn_Manuel_Lum.UseVisualStyleBackColor = true;
                btn_Premier_Lum.Enabled = true;
                btn_Retarde_Lum.Enabled = true;
            }
        }
        /// <summary>
        /// Plays a numero's audio (taken from the grid row when dgvLine is given, otherwise fname)
        /// at volume 0, so the Playing event can read its duration through load_url_player.
        /// </summary>
        private void LoadPlayer(int dgvLine = -1, string fname = "")
        {
            if (dgvLine != -1)
            {
                fname = Path.Combine(AppSets.RsFolder, dgv_numero.Rows[dgvLine].Cells["aud_file"].Value.ToString());
            }

            player.URL = fname;
            player.settings.volume = 0;
            load_url_player = true;
            player.controls.play();
        }

        /// <summary>
        /// The query runs on a thread-pool thread; awaiting it brings any exception back here,
        /// where a failure clears the sync flag and re-arms tmr_NTP at 5 s.
        /// </summary>
        private async Task SyncWithNTP()
        {
            try
            {
                await Task.Run(() =>
                {
                    NtpClient client = NtpClient.Default;
                    NtpClock clock = client.Query();
                    // The NTP time becomes app_time and the stopwatch restarts right after, so
                    // both describe the same instant.
                    app_time = new DateTime(clock.Now.Ticks);
                    app_stpwatch.Restart();
                    app_time_sync = true;
                });
            }
            catch
            {
                // NTP not available yet ??
                app_time_sync = false;
                tmr_NTP.Interval = 5000;
                tmr_NTP.Start();
            }
        }

        /// <summary>
        /// Two roles. In the update-written state, the click acknowledges it and resets the button.
        /// Otherwise, once the password check passes, it starts the update file elevated with the
        /// runas verb and exits. force_closing makes MainForm_FormClosing skip the save prompts.
        /// </summary>
        private void Btn_Update_Click(object sender, EventArgs e)
        {
            if(AppSets.UpdateStatus == Constants.update_state_requ_finished) // Update écrite
            {
                AppSets.UpdateStatus = Constants.update_state_idle;
                pan_Infos.Visible = false;
                btn_Update.Text = "Installer";
            }
            else if (VerifPassword("", true))
            {
                try
                {
                    ProcessStartInfo startinfo = new ProcessStartInfo(AppSets.UpdateFileName);
                    startinfo.UseShellExecute = true;
                    startinfo.Verb = "runas";
                    // If elevation is refused Process.Start throws; the exception is swallowed and
                    // the application keeps running.
                    Process.Start(startinfo);

                    force_closing = true;
                    Application.Exit();
                }
                catch (Exception) //Admin not given
                {
                }
            }
        }

        private void tmr_Cligno_Attente_Tick(object sender, EventArgs e)
        {
            // The button blinks red while a delay is armed (1) or a wait cue holds (2). Otherwise the
            // timer stops itself and clears the delay state.
            if (AppSets.LumRetard == Constants.lum_retard_man_on || AppSets.LumRetard == Constants.lum_retard_prog_on)
            {
                if (btn_Retarde_Lum.BackColor == Color.Red)
                {
                    btn_Retarde_Lum.BackColor = DefaultBackColor;
                    btn_Retarde_Lum.UseVisualStyleBackColor = true;
                }
                else
                {
                    btn_Retarde_Lum.BackColor = Color.Red;
                }
            }
            else
            {
                btn_Retarde_Lum.BackColor = DefaultBackColor;
                btn_Retarde_Lum.UseVisualStyleBackColor = true;
                // Forcing lum_retard_off here also wipes a released state, so a later wait cue
                // arms a new delay.
                AppSets.LumRetard = Constants.lum_retard_off;
                tmr_ClignoAttente.Enabled = false;
            }
        }

        /// <summary>
        /// The first tick runs with the designer interval; every later check runs hourly.
        /// </summary>
        private void tmr_CheckUpdate_Tick(object sender, EventArgs e)
        {
            tmr_CheckUpdate.Interval = 1000 * 60 * 60; // 1 heure

            // A noautoupdate.txt file in the download folder suppresses the check while the timer
            // keeps running.
            if (File.Exists(Path.Combine(AppSets.RsFolder, "download", "noautoupdate.txt")))
            {
                // test sans scan update
            }
            else
            {
                Utils.CheckForUpdate(false);
            }
        }

        private void Tmr_Check_Lumiere_Tick(object sender, EventArgs e)
        {
            // One-shot: disabled first so the sort and the blackout reset run once per enable.
            tmr_Check_Lumiere.Enabled = false;

            // Note dgv_lumiere vient normalement classée par la reception dev tag. Si regénère on met classée par lum_time
            dgv_lumiere.Sort(dgv_lumiere.Columns["lum_dtime"], ListSortDirection.Ascending);
            dgv_lumiere.CurrentCell = null;

            // On efface les warnings blackout à l'ouverture
            for (int i = 0; i < dgv_lumiere.Rows.Count - 1; i++)
            {
                dgv_lumiere.Rows[i].Cells["is_bo"].Value = false;
            }
        }

        /// <summary>
        /// Moves each save state one step per tick. Requested shows the red warning and becomes
        /// pending, and it also recomputes the regie duration for the regie. Done hides the warning
        /// and returns to idle. Pending stays until other code marks it done, so the warning stays
        /// visible.
        /// </summary>
        private void Tmr_AutoSave_Tick(object sender, EventArgs e)
        {
            // NUM
            if (AppSets.SaveNumState == Constants.save_state_requested)
            {
                lab_warn_num.BackColor = Color.Red;
                lab_warn_num.Text = "Numéro !";
                lab_warn_num.Visible = true;
                AppSets.SaveNumState = Constants.save_state_pending;
            }
            else if (AppSets.SaveNumState == Constants.save_state_done)
            {
                lab_warn_num.Visible = false;
                AppSets.SaveNumState = Constants.save_state_idle;
            }

            // REGIE
            if (AppSets.SaveRegieState == Constants.save_state_requested)
            {
                lab_warn_regie.BackColor = Color.Red;
                lab_warn_regie.Text = "Régie !";
                lab_warn_regie.Visible = true;
                AppSets.SaveRegieState = Constants.save_state_pending;
                CalcDureeRegie();
            }
            else if (AppSets.SaveRegieState == Constants.save_state_done)
            {
                lab_warn_regie.Visible = false;
                AppSets.SaveRegieState = Constants.save_state_idle;
            }
        }

        /// <summary>
        /// Blinks the Play button orange while b_waiting_next is set. Once it clears, the button
        /// shows YellowGreen during a show or the default look otherwise, and the timer stops
        /// itself.
        /// </summary>
        private void tmr_Cligno_Enchaine_Tick(object sender, EventArgs e)
        {
            if (b_waiting_next)
            {
                if (btn_Play.BackColor == Color.Orange)
                {
                    btn_Play.BackColor = DefaultBackColor;
                    btn_Play.UseVisualStyleBackColor = true;
                }
                else
                {
                    btn_Play.BackColor = Color.Orange;
                }
            }
            else
            {
                if (player_spec_status == 1)
                {
                    btn_Play.BackColor = Color.YellowGreen;
                }
                else
                {
                    btn_Play.BackColor = DefaultBackColor;
                    btn_Play.UseVisualStyleBackColor = true;
                }
                tmr_Cligno_Enchaine.Enabled = false;
            }
        }

        /// <summary>
        /// Refreshes the numero counters, the position bar and the regie counters from the player,
        /// and performs any pending light-grid sort.
        /// </summary>
        private void tmr_Cpt_Tick(object sender, EventArgs e)
        {
            // Forces a 100 ms period whatever interval the timer started with.
            tmr_Cpt.Interval = 100;

            // Sorting here batches the requests made by file loads and new tags into one sort per
            // tick.
            if(sort_dgv_lum)
            {
                // On le fait sur le tick du cpt car inpact lourd puisque fait au chargement d'un fichier lumière et chaque nouveau tag reçu
                dgv_lumiere.Sort(dgv_lumiere.Columns["lum_dtime"], ListSortDirection.Ascending);
                sort_dgv_lum = false;
            }

            // With no media loaded nothing is refreshed, the regie total included.
            if (player.currentMedia != null)
            {
                double dur = player.currentMedia.duration;
                double pos = player.controls.currentPosition;
                // A zero duration leaves the numero counters and the bar untouched.
                if (dur > 0)
                {
                    tx_cpt[1, 0].Text = TimDoubleToString(dur, 0);
                    tx_cpt[1, 1].Text = TimDoubleToString(pos, 1);
                    tx_cpt[1, 2].Text = TimDoubleToString(dur - pos, 0);
                    // Maximum is the whole seconds of the duration plus 7; a 183.6 s track gives
                    // 190.
                    scroll_play.Maximum = (int)dur + 7;
                    if (!scroll_play_moving)
                    {
                        // Assigning a Value outside Minimum..Maximum throws
                        // ArgumentOutOfRangeException; it is ignored and the bar keeps its
                        // previous value.
                        try
                        {
                            scroll_play.Value = (int)pos;
                        }
                        catch { }
                    }
                }

                tx_cpt[0, 0].Text = TimDoubleToString(duree_regie, 0);
                if (AppSets.ModeEnCours == Constants.mode_show)
                {
                    // Example: duree_finished 210 s and position 30 s give a regie position of 240
                    // s; with duree_regie 600 s, 360 s remain.
                    tx_cpt[0, 1].Text = TimDoubleToString(duree_finished + pos, 0);
                    tx_cpt[0, 2].Text = TimDoubleToString(duree_regie - (duree_finished + pos), 0);
                }
                else
                {
                    tx_cpt[0, 1].Text = "-";
                    tx_cpt[0, 2].Text = "-";
                }
            }
        }

        /// <summary>
        /// Refreshes the USB interface labels, reports instance liveness, and copies the info text.
        /// It also enables the update menu item, panel and button according to UpdateStatus, the
        /// mode and whether a show is playing.
        /// </summary>
        private void tmr_Alive_Tick(object sender, EventArgs e)
        {
            // notfound is rewritten on every tick, while found is shown once and then changed to
            // status_displayed, so those labels are written only once per detection.
            if (Interface_Usb.interface_infos.status == SerialInterface.status_notfound)
            {
                // INTERFACE VUE DEPUIS CHGT ETAS NON
                lab_if_02.Text = "Déconnecté";
                lab_if_02.BackColor = Color.Red;
                lab_if_03.Text = "Interface absente (USB)";
                // Keeps the label right-aligned inside pan_if.
                lab_if_03.Left = pan_if.Width - lab_if_03.Width;
            }
            else if (Interface_Usb.interface_infos.status == SerialInterface.status_found)
            {
                lab_if_02.Text = Interface_Usb.interface_infos.port_name;
                if(Interface_Usb.interface_infos.firmware_mode == 0)
                {
                    lab_if_02.BackColor = Color.LightGreen;
                    lab_if_02.ForeColor = Color.Black;
                }
                else if(Interface_Usb.interface_infos.firmware_mode == 1)
                {
                    
                    lab_if_02.BackColor = Color.Blue;
                    lab_if_02.ForeColor = Color.White;
                }
                lab_if_03.Text = Interface_Usb.interface_infos.port_sn;
                lab_if_03.Left = pan_if.Width - lab_if_03.Width;
                Interface_Usb.interface_infos.status = SerialInterface.status_displayed;
            }

            InstanceAlive();

            tx_Infos.Text = AppSets.TxInfo;
            // && binds tighter than ||, so the menu item is enabled in edit mode. It is also
            // enabled when no update is requested or forced and no show is playing.
            if (AppSets.ModeEnCours == Constants.mode_edit || (AppSets.UpdateStatus != Constants.update_state_requested && AppSets.UpdateStatus != Constants.update_state_requ_forced) && player_spec_status == 0)
            {
                MenuAideCheckForUpdate.Enabled = true;
            }
            else
            {
                MenuAideCheckForUpdate.Enabled = false;
            }

            // In the idle and requested states the panel is not touched and keeps the visibility
            // it already had.
            if (AppSets.UpdateStatus != Constants.update_state_idle && AppSets.UpdateStatus != Constants.update_state_requested)
            {
                if (AppSets.ModeEnCours == Constants.mode_edit || player_spec_status == 0)
                {
                    pan_Infos.Visible = true;
                }
                else
                {
                    pan_Infos.Visible = false;
                }
            }
            if (AppSets.UpdateStatus == Constants.update_state_downloaded)
            {
                btn_Update.Enabled = true;
            }
            else
            {
                btn_Update.Enabled = false;
            }
            // Tested after the downloaded case so this state overrides its disabling and turns the
            // button into the OK acknowledgement handled by Btn_Update_Click.
            if (AppSets.UpdateStatus == Constants.update_state_requ_finished) // Update écrite
            {
                btn_Update.Enabled = true;
                btn_Update.Text = "OK";
            }
        }

        /// <summary>
        /// One-shot startup sequence. The order matters: the instance check comes before anything
        /// is written, settings before the RS folder, and the RS folder before every path built
        /// from it. Cancelling the first-run password dialog returns early and skips the log, the
        /// chrono, update checks and NTP.
        /// </summary>
        private void tmr_Start_Tick(object sender, EventArgs e)
        {
            tmr_Start.Enabled = false;
            // A second instance exits before touching settings, the log or the window.
            if (InstanceExists())
            {
                Application.Exit();
                return;
            }

            WindowState = FormWindowState.Normal;

            // DRIVER
            if (!Utils.IsDriverInstalled())
            {
                string msg = "Désirez-vous installer le driver de l'interface USB (conseillé)." + Environment.NewLine + "Choisissez <Non> si vous préférez l'installer plus tard.";
                DialogResult drslt = MessageBox.Show(this, msg, "Installation du driver", MessageBoxButtons.YesNo);
                if (drslt == System.Windows.Forms.DialogResult.Yes) Utils.InstallDriver();
            }

            // Start timer alive after try to load driver (workaround sur surcharge de tmr_Alive)
            tmr_Alive.Enabled = true;

            // On charge les valeurs depuis la base de registres
            Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            // Absent values fall back to 100 for the pulse time and 10 ms for timing_audio.
            AppSets.PulseTime = (int)rkey.GetValue("timing_pulse", 100);
            AppSets.UpdateBaseUrl = (string)rkey.GetValue("update_url", AppSets.UpdateBaseUrl);
            AppSets.AddressListBaseUrl = (string)rkey.GetValue("address_list_url", AppSets.AddressListBaseUrl);
            timing_audio = (int)rkey.GetValue("timing_audio", 10);
            // timing_retard holds the raw bits of a double; 0 or absent means the 10 s default,
            // compared against show time in seconds by tmr_Lumiere_Tick.
            long ldb = (long)rkey.GetValue("timing_retard", 0L);
            if (ldb == 0)
            {
                AppSets.TimeOutRetard = 10;
            }
            else
            {
                AppSets.TimeOutRetard = BitConverter.Int64BitsToDouble(ldb);
            }
            rkey.Close();

            GetScrollAudio();

            // RsFolder must be resolved before the log starts and before the geometry and update
            // paths below are built.
            AppSets.GetRSFolder();
            AppSets.StartNewLog();

            // On charge la dernière position majeure de la fenêtre
            try
            {
                // Reads the values in the order MainForm_FormClosing wrote them. A line that fails
                // to parse keeps the previous forms_rem value. The main window geometry is applied
                // as each line is read.
                string ffile = Path.Combine(AppSets.RsFolder, "download", "forms_rem.txt");
                if (File.Exists(ffile))
                {
                    using (StreamReader sr = new StreamReader(ffile))
                    {
                        int val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.main_top = val;
                        Top = forms_rem.main_top;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.main_left = val;
                        Left = forms_rem.main_left;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.main_width = val;
                        Width = forms_rem.main_width;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.main_height = val;
                        Height = forms_rem.main_height;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_top = val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_left = val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_width = val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_height = val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_back_color = val;
                        if (int.TryParse(sr.ReadLine(), out val)) forms_rem.chrono_text_color = val;
                        sr.Close();
                    }
                }
                else
                {
                    // With no file only the position is set and the designed size is kept; a read
                    // error also resets the size.
                    Left = 20;
                    Top = 20;
                }
            }
            catch
            {
                Left = 20;
                Top = 20;
                Width = 1006;
                Height = 680;
            }

            // DGV des numeros  menu recent
            MakeMenuLastRegies();

            // Password first time
            rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            // First run only: a missing password value shows the prompt, and whatever the dialog
            // returns on OK is stored, so the prompt does not come back.
            if (rkey.GetValue("password") == null)
            {
                string msg = "Vous pouvez protéger le mode Edition par un mot de passe." + Environment.NewLine + "Si vous ne désirez pas de mot de passe, cliquez simplement sur OK." + Environment.NewLine + "Vous pourrez modifier ultérieurement dans le menu Réglages.";
                using (FormPassword FrmMot = new FormPassword(msg, true))
                {
                    Point pt = Location;
                    pt.Offset(new Point(200, 200));
                    FrmMot.Location = pt;
                    FrmMot.StartPosition = FormStartPosition.Manual;
                    DialogResult drslt = FrmMot.ShowDialog(this);
                    if (drslt == DialogResult.Cancel)
                    {
                        rkey.Close();
                        return;
                    }
                    else
                    {
                        rkey.Close();
                        rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
                        rkey.SetValue("password", FrmMot.password);
                        rkey.Close();
                    }
                }
            }
            rkey.Close();

            // last_update = Delete if not done
            string fupdate = Path.Combine(AppSets.RsFolder, "download", "last_update.txt");
            if (File.Exists(fupdate))
            {
                File.Delete(fupdate);
            }

            // LOG
            rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            string pwd = (string)rkey.GetValue("password", "<<aucun>>");
            rkey.Close();
            // The log shows "********" for a set password; the absent marker or an empty string is
            // written as is.
            string pwdInfo = (pwd == "<<aucun>>" || pwd == "") ? pwd : "********";
            string ntpsync = " - NTP not sync";
            if (app_time_sync) ntpsync = " - NTP sync";
            List<string> hddlist = Utils.GetHddSerials();
            string txt = "Régie Synchro 2 ouvert le " + AccuTime().ToString("dd/MM/yyyy à HH:mm:ss") + ntpsync + Environment.NewLine + "  Machine = " + Environment.MachineName;
            foreach (string s in hddlist)
            {
                txt += Environment.NewLine + "  HDD serials :" + s;
            }
            txt += Environment.NewLine + "  Version = " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Environment.NewLine + "  Password = " + pwdInfo;
            AppSets.WriteLog(txt);
            AppSets.FlushLog();
            RemMon.SendEmail("Ouverture de l'application", txt, Path.Combine(AppSets.RsFolder, "download", "log.txt"), "monitor@mailhost.example");
            
            tmr_CheckUpdate.Enabled = true;

            // Chrono
            bigChrono = new FormBigChrono(Right, Top);
            bigChrono.ShowInTaskbar = false;
            bigChrono.Show();

            // NTP sync starts 10 ms later through tmr_NTP, so the opening log above is written
            // before the first sync attempt made here.
            tmr_NTP.Interval = 10;
            tmr_NTP.Enabled = true;

        }

        /// <summary>
        /// Fires light cues as show time passes. Each tick fires at most one cue, the one at
        /// index_lumiere, once show time reaches its lum_dtime. A backward scroll instead steps
        /// back by one cue.
        /// </summary>
        private void tmr_Lumiere_Tick(object sender, EventArgs e)
        {
            // Cue processing pauses while wait_for_player_stop is set; this method never clears
            // the flag.
            if (wait_for_player_stop)
            {
                
            }
            else if (index_lumiere == -1 || index_lumiere >= dgv_lumiere.Rows.Count)
            {
                tmr_Lumiere.Enabled = false;
            }
            else if (dgv_lumiere.Rows[index_lumiere].Cells["lum_dtime"].Value == null)
            {
                // Lors du changement de dgv_lumiere
                index_lumiere = -1;
                tmr_Lumiere.Enabled = false;
            }
            else
            {
                // Show time across the whole regie, in seconds.
                double ct = duree_finished + player.controls.currentPosition;

                // A programmed delay is released once show time is more than TimeOutRetard seconds
                // past the cue that armed it. Example: cue at 95 s with a 10 s timeout is released
                // after 105 s.
                if (AppSets.LumRetard == Constants.lum_retard_prog_on)
                {
                    if (ct - AppSets.TimeStartRetard > AppSets.TimeOutRetard) AppSets.LumRetard = Constants.lum_retard_released;
                }

                // While any delay is active no cue fires and scroll_rev is not consumed.
                if (AppSets.LumRetard != Constants.lum_retard_prog_on && AppSets.LumRetard != Constants.lum_retard_man_on)
                {
                    if (!scroll_rev)
                    {
                        if (ct >= (double)dgv_lumiere.Rows[index_lumiere].Cells["lum_dtime"].Value)
                        {
                            // A wait cue arms the delay and returns without firing, unless a delay
                            // was just released, in which case it fires normally.
                            if ((bool)dgv_lumiere.Rows[index_lumiere].Cells["attente"].Value && AppSets.LumRetard != Constants.lum_retard_released)
                            {
                                // on gere le retard
                                AppSets.LumRetard = Constants.lum_retard_prog_on;
                                tmr_ClignoAttente.Enabled = true;
                                AppSets.TimeStartRetard = (double)dgv_lumiere.Rows[index_lumiere].Cells["lum_dtime"].Value;
                                return;
                            }
                            else
                            {
                                // Outside edit mode a blackout cue moves index_lumiere to the
                                // resume row from GetNextIndexBlackOut. The cue at that row is
                                // then sent below and stepped past, and cue processing pauses
                                // until the player stops.
                                if ((bool)dgv_lumiere.Rows[index_lumiere].Cells["is_bo"].Value && AppSets.ModeEnCours != Constants.mode_edit)
                                {
                                    // Cas du blackout pour numero spec sur lumiere
                                    index_lumiere = GetNextIndexBlackOut();
                                    wait_for_player_stop = true;
                                    cMenu3DefSuivant.Enabled = false;
                                }

                                if (!step_one_sent)
                                {
                                    // On peut se faire rattraper si trop long sur le run_exec en maj autom
                                    Trig_Lumiere(index_lumiere);
                                }
                                else
                                {
                                    step_one_sent = false;
                                }

                                // Steps past the fired cue; after the last row the index becomes
                                // -1 and the timer stops.
                                if (index_lumiere < dgv_lumiere.Rows.Count - 1)
                                {
                                    index_lumiere++;
                                }
                                else
                                {
                                    index_lumiere = -1;
                                    tmr_Lumiere.Enabled = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // One step back per backward scroll. When show time is before the cue just
                        // fired (index_lumiere - 1), the cue before it is re-sent and the index
                        // moves back one row. Example: index 5, cue 4 at 40 s, scroll to 35 s
                        // sends cue 3 and sets index 4. At index 1 or below nothing steps back.
                        if (index_lumiere > 1)
                        {
                            if (ct < (double)dgv_lumiere.Rows[index_lumiere - 1].Cells["lum_dtime"].Value)
                            {
                                Trig_Lumiere(index_lumiere - 2); // Play next RS2
                                index_lumiere--;
                            }
                        }
                        scroll_rev = false;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses where lights resume after a blackout. If a numero is painted color_next, it
        /// returns the first light row with that numero's unitag, or -1 if it has none. Otherwise
        /// it returns the row after index_lumiere, or index_lumiere itself on the last row.
        /// </summary>
        private int GetNextIndexBlackOut()
        {
            string search_tag = "";
            int index_next = -1;

            // on cherche unitag sur numero en cours
            for (int i = 0; i < dgv_numero.Rows.Count; i++)
            {
                if (dgv_numero.Rows[i].Cells["name"].Style.BackColor == color_next)
                {
                    search_tag = (string)dgv_numero.Rows[i].Cells["unitag"].Value;
                    break;
                }
            }

            // An empty tag means no numero carries color_next, so the fallback uses row order
            // instead of a unitag match.
            if (search_tag != "")
            {
                for (int i = 0; i < dgv_lumiere.Rows.Count; i++)
                {
                    if ((string)dgv_lumiere.Rows[i].Cells["unitag"].Value == search_tag)
                    {
                        index_next = i;
                        break;
                    }
                }
            }
            else
            {
                if (index_lumiere < dgv_lumiere.Rows.Count - 1)
                {
                    index_next = index_lumiere + 1;
                }
                else
                {
                    index_next = index_lumiere;
                }
            }

            return index_next;
        }

    }
}

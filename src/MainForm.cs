/*
 * Handles the main window's menu commands, transport buttons and grid events for a show controller
 * that plays audio numeros and fires light cues listed in dgv_lumiere. Settings and a password are
 * kept under one HKCU registry key: VerifPassword guards edit mode and the delay setting, and a
 * forgotten password is reset by checking an address against a downloaded list and mailing a
 * random six-digit code. In edit mode numeros can be selected, renamed, cut, pasted, dragged and
 * deleted, and each change calls AppSets.RequestSaveRegie or RequestSaveNum; disable_check_numsave
 * suppresses CheckNumSave while the code moves the selection itself. In show mode selection is
 * blocked, Play and Stop log and mail reports, and player_spec_status holds 0 stopped, 1 running
 * or 2 paused.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Management;
using System.Reflection;
using System.Net.Http;
using System.Linq;

namespace Regie_Synchro2
{
    public partial class MainForm : Form
    {
        //========================================================
        // MENU
        //========================================================

        private void MenuReglageAttenteMax_Click(object sender, EventArgs e)
        {
            // The delay is asked only after the password check, or at once when none is stored;
            // the current AppSets.TimeOutRetard is offered as the default text.
            if (VerifPassword())
            {
                double tmp = AppSets.TimeOutRetard;

                string s = Interaction.InputBox("Durée maximum des retards, en secondes", "Réglage", tmp.ToString());

                // A cancelled box or text that does not parse leaves both the registry and AppSets
                // untouched. Values under one second are raised to 1, so 0.2 becomes 1 while 2.5
                // stays 2.5.
                if (double.TryParse(s, out tmp))
                {
                    if (tmp < 1) tmp = 1;

                    // The double is stored as its raw 64-bit pattern in a QWORD value, so reading
                    // it back needs BitConverter.Int64BitsToDouble rather than a numeric cast.
                    long lg = BitConverter.DoubleToInt64Bits(tmp);
                    RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
                    rk.SetValue("timing_retard", lg, RegistryValueKind.QWord);

                    AppSets.TimeOutRetard = tmp;
                }
            }
        }

        private void MenuReglageDossierTravail_Click(object sender, EventArgs e)
        {
            AppSets.SetRSFolder();
        }

        private void MenuReglagePassword_Click(object sender, EventArgs e)
        {
            // A missing or empty password value means no protection, the same test VerifPassword
            // uses.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
            string pw = (string)rk.GetValue("password", "");
            rk.Close();

            // The current password is asked with visible characters (use_pw_char false); a cancel
            // or a mismatch ends the change with nothing written.
            if (pw != "")
            {
                // vérifier le mot de passe actuel
                if (!VerifPassword("Mot de passe actuel", false)) return;
            }

            // saisir le nouveau mot de passe
            using (FormPassword fpw = new("Nouveau mot de passe",false))
            {
                // Places the dialog 200 pixels right of and below the main window's corner; the
                // Manual start position is what makes the Location setting apply.
                Point pt = Location;
                pt.Offset(new Point(200, 200));

                fpw.Location = pt;
                fpw.StartPosition = FormStartPosition.Manual;

                DialogResult dr = fpw.ShowDialog(this);
                if (dr == DialogResult.Cancel) return;

                string s = fpw.password.Trim(); // virer les espaces de début et de fin

                rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
                // The typed text is written to the registry. An empty entry leaves the value
                // empty, which VerifPassword treats as no password, so every later check passes.
                rk.SetValue("password", fpw.password);
                rk.Close();
            }
        }

        private void MenuReglageOubliPw_Click(object sender, EventArgs e)
        {
            string s;
            string prompt = "Entrez votre adresse e-mail pour recevoir un nouveau mot de passe" + System.Environment.NewLine +
                "Cette adresse est celle que vous avez enregistrée pour Régie Synchro";

            // InputBox returns an empty string when cancelled or left blank, which ends the reset
            // here.
            s = Interaction.InputBox(prompt, "Mot de passe oublié");

            if (s == "") return;

            if (s != "")
            {
                // vérifier que l'adresse est autorisée

                try
                {
                    using (HttpClient client = new())
                    {
                        // The list of permitted addresses is downloaded and waited for through
                        // Result, so the window blocks until it arrives; any network or HTTP
                        // failure lands in the catch, shows its message and leaves the password
                        // unchanged.
                        using (Task<string> task_liste = client.GetStringAsync(AppSets.AddressListBaseUrl + "autorxaz.txt"))
                        {
                            string s1 = task_liste.Result;

                            // Entries may be separated by line breaks, commas, semicolons, spaces
                            // or tabs, and empty pieces are dropped. The match is ordinal, so the
                            // trimmed address must equal a listed one, case included.
                            string[] adresses = s1.Split(new[] { '\r', '\n', ',', ';', ' ', '\t' },
                                StringSplitOptions.RemoveEmptyEntries);

                            bool trouve = adresses.Contains(s.Trim(), StringComparer.Ordinal);

                            if (!trouve)
                            {
                                MessageBox.Show("Adresse mail non autorisée", "");
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }

            // Four random bytes give a UInt32; taking it modulo 899999 and adding 100000 keeps the
            // code between 100000 and 999998, always six digits. Example: 1000000 % 899999 =
            // 100001, giving 200001.
            byte[] rnd = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(rnd);
            string tmp = (100000 + BitConverter.ToUInt32(rnd, 0) % 899999).ToString();

            prompt = "Régie Synchro" + System.Environment.NewLine +
                "Votre mot de passe a été réinitialisé : " + tmp;

            // The code is mailed to the address as typed, and only then written to the registry
            // value VerifPassword reads, replacing the old password.
            RemMon.SendEmail("Votre demande", prompt, "", s);

            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
            rk.SetValue("password", tmp);
            rk.Close();

            prompt = "Un e-mail contenant le nouveau mot de passe vient d'être envoyé" ;

            MessageBox.Show(prompt, "Nouveau mot de passe");

            string ss;

            // app_time_sync only changes the label in the report; AccuTime supplies the timestamp
            // either way.
            if (app_time_sync)
                ss = " - NTP sync";
            else
                ss = " - NTP not sync";

            // A second message goes to the monitoring address with the time, machine name,
            // assembly version, the requester's address and the new code.
            prompt = "Mot de passe envoyé " + AccuTime().ToString("dd/MM/yyyy à HH:mm") + ss + System.Environment.NewLine +
                "Machine = " + System.Environment.MachineName + System.Environment.NewLine +
                "Version = " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + System.Environment.NewLine +
                "E-mail = " + s + System.Environment.NewLine +
                "Mot de passe = " + tmp;

            RemMon.SendEmail("Récupération mot de passe", prompt, "", "suivi@regie-synchro.example");
        }

        private void MenuReglageAffichageNormal_Click(object sender, EventArgs e)
        {
            // The value 0 is written before Application.Restart, so the restarted process finds it
            // in the registry.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
            rk.SetValue("affichage", 0);

            Application.Restart();
        }

        private void MenuReglageAffichageDebug_Click(object sender, EventArgs e)
        {
            DialogResult d = MessageBox.Show(this, "L'affichage développeur est destiné au dégoggage." + System.Environment.NewLine +
                "Il est déconseillé de l'utiliser en exploitation normale", "ATTENTION", MessageBoxButtons.OKCancel);

            if (d == DialogResult.Cancel) return;

            // Same as the normal display setting but with 1, and only after the user confirms the
            // warning with OK.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
            rk.SetValue("affichage", 1);

            Application.Restart();
        }

        private void MenuMaintenanceRegies_Click(object sender, EventArgs e)
        {
            // The dialog is opened with cle 3; when it comes back holding 33, the current regie is
            // cleared and the recent-regies menu rebuilt. Any other value changes nothing here.
            using (OpenNumerosDialog dlg = new())
            {
                dlg.Text = "Maintenance régies";
                dlg.cle = 3;
                dlg.ShowDialog(this);
                if (dlg.cle == 33)
                {
                    ClearRegie();
                    MakeMenuLastRegies();
                }
            }
        }

        private void MenuMaintenanceNumeros_Click(object sender, EventArgs e)
        {
            using (OpenNumerosDialog dlg = new OpenNumerosDialog())
            {
                dlg.Text = "Maintenance numéros";
                // Same dialog with cle 2; the value is not read back afterwards.
                dlg.cle = 2;
                dlg.ShowDialog(this);
            }
        }

        private void MenuAideAbout_Click(object sender, EventArgs e)
        {
            using (AboutBox1 ab = new AboutBox1())
            {
                ab.ShowDialog();
            }
        }

        private void MenuAideOpenUsermanual_Click(object sender, EventArgs e)
        {
            try
            {
                // UseShellExecute true lets the shell open the address with its default handler; a
                // launch failure is only reported in a message box.
                Process.Start(new ProcessStartInfo("https://regie-synchro.example/regie_synchro/") { UseShellExecute = true });
            }
            catch (Exception w)
            {
                MessageBox.Show(w.Message);
            }
        }

        private void MenuAideCheckForUpdate_Click(object sender, EventArgs e)
        {
            Utils.CheckForUpdate(true);
        }

        private void MenuAideInstallDriver_Click(object sender, EventArgs e)
        {
            // When the driver is already present, the user must confirm a reinstall; No leaves it
            // as it is, while Yes or a missing driver goes straight to InstallDriver.
            if (Utils.IsDriverInstalled())
            {
                string prompt;

                prompt = "Le driver est déjà installé." + System.Environment.NewLine +
                    "Désirez-vous tenter de le ré-installer ?";

                DialogResult dr = MessageBox.Show(this, prompt, "", MessageBoxButtons.YesNo);

                if (dr == DialogResult.No) return;
            }

            Utils.InstallDriver();
        }

        private void MenuFichierRegieNew_Click(object sender, EventArgs e)
        {
            // CheckRegieSave runs before ClearRegie so pending changes are handled while the rows
            // still exist; the blank regie is then saved at once.
            CheckRegieSave();
            ClearRegie();
            SaveRegie();
        }

        private void MenuFichierRegieOpen_Click(object sender, EventArgs e)
        {
            // Pending changes are handled before the file dialog, so they are dealt with even when
            // the dialog is then cancelled.
            CheckRegieSave();
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = AppSets.RsFolder;
                ofd.Filter = "Régies (*.rsrgi)|*.rsrgi";
                if (ofd.ShowDialog(this) == DialogResult.OK) OpenRegie(ofd.FileName);
            }
        }

        private void MenuFichierRegieSave_Click(object sender, EventArgs e)
        {
            SaveRegie();
        }

        private void MenuFichierRegieSaveAs_Click(object sender, EventArgs e)
        {
            // MakeRS2Name supplies both the display name and the file path; a false return aborts
            // without touching the current regie.
            if (!MakeRS2Name("regiesaveas", out string new_name, out string new_file, out _)) return;
            SaveRegieSous(new_name, new_file);
        }

        private void SaveRegieSous(string new_name, string new_file)
        {
            // Name, file and title are switched before SaveRegie so that the save works on the new
            // name and file.
            name_regie = new_name;
            file_regie = new_file;
            Text = name_regie + " - " + titre_mainform;
            SaveRegie();
        }

        private void MenuFichierRegieRenommer_Click(object sender, EventArgs e)
        {
            // Renaming needs a regie that already has a file; the current name and file are passed
            // so MakeRS2Name works in rename mode.
            if (string.IsNullOrEmpty(file_regie)) return;
            if (!MakeRS2Name("regierename", out string new_name, out _, out _, name_regie, file_regie)) return;
            RenommerRegie(new_name);
        }

        private void RenommerRegie(string new_name)
        {
            // Only the name changes and file_regie is kept; after the save, the recent list
            // records the new name.
            name_regie = new_name;
            Text = name_regie + " - " + titre_mainform;
            SaveRegie();
            SaveRecentRegie(new_name);
        }

        private void MenuFichierFermerRegie_Click(object sender, EventArgs e)
        {
            CheckRegieSave();
            ClearRegie();
        }

        private void MenuNumeroNew_Click(object sender, EventArgs e)
        {
            // Unsaved light edits are dealt with before a name is asked; cancelling either the
            // name or the audio picker adds nothing.
            CheckNumSave();
            if (!MakeRS2Name("numnew", out string new_name, out _, out _)) return;
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Fichiers audio|*.wav;*.mp3;*.wma|Tous les fichiers|*.*";
                if (ofd.ShowDialog(this) == DialogResult.OK) AddNumero(new_name, ofd.FileName);
            }
        }

        private void MenuNumeroSaveAs_Click(object sender, EventArgs e)
        {
            // Save-as needs a numero being edited (index_num_edit not -1), because AddNumero
            // copies that row's duration and audio.
            if (index_num_edit == -1) return;
            CheckNumSave();
            if (!MakeRS2Name("numsaveas", out string new_name, out _, out _)) return;
            AddNumero(new_name, "");
        }

        // Sans fichier audio, c'est une copie du numéro en cours, avec ses lumières. Le numéro est
        // ajouté sans fichier : SaveNewNumero lui donne son fichier et la copie de son audio.
        private void AddNumero(string new_name, string audio)
        {
            // An empty audio argument selects the copy path.
            bool save_as = audio == "";
            double duree;
            if (save_as)
            {
                duree = (double)dgv_numero.Rows[index_num_edit].Cells["duration"].Value;
                audio = (string)dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value;
            }
            else
            {
                // For a new audio file, the player is pointed at it and its currentMedia duration
                // becomes the numero length.
                player.URL = audio;
                duree = player.currentMedia.duration;
            }

            // Set while rows and the current cell change, so dgv_numero_CellStateChanged skips
            // CheckNumSave for these moves; it is cleared before RequestSaveRegie.
            disable_check_numsave = true;
            DataGridViewRow row = new DataGridViewRow();
            // The row gets the name, duration and audio in its first three columns and empty
            // strings in the last two.
            row.CreateCells(dgv_numero, new_name, duree, audio, "", "");
            // index_num_edit is moved to the new row before SaveNewNumero and the selection below
            // run.
            index_num_edit = dgv_numero.Rows.Add(row);
            if (!save_as)
            {
                // A new numero starts with one default light at time 0 with trigger 000, whose
                // comment is the numero name; a copy keeps the lights already in dgv_lumiere.
                dgv_lumiere.Rows.Clear();
                dgv_lumiere.Rows.Add(new_name, false, TimDoubleToString(0, 3), false, "000", 0d, "");
            }
            SaveNewNumero(save_as);
            dgv_numero.CurrentCell = dgv_numero.Rows[index_num_edit].Cells["name"];
            disable_check_numsave = false;
            AppSets.RequestSaveRegie();
        }

        private void MenuModeEdition_Click(object sender, EventArgs e)
        {
            // Entering edit mode is password-protected; show mode needs no password but first
            // handles unsaved numero and regie changes.
            if (!VerifPassword()) return;
            AppSets.SetModeAsEdit();
            SetMode();
        }

        private void MenuModeSpectacle_Click(object sender, EventArgs e)
        {
            CheckNumSave();
            CheckRegieSave();
            AppSets.SetModeAsSpectacle();
            SetMode();
        }

        private void MenuReglageScrollAudio_Click(object sender, EventArgs e)
        {
            SetScrollAudio();
        }

        //========================================================
        // SELECTION NUMERO
        //========================================================

        private void renommerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing selected does nothing; more than one selected cell is refused with a
            // message.
            if (dgv_numero.SelectedCells.Count == 0)
            {
                return;
            }

            if (dgv_numero.SelectedCells.Count > 1)
            {
                MessageBox.Show("Sélectionnez uniquement la cellule à renommer.");
                return;
            }

            // With a single selected cell, CellStateChanged has already set index_num_edit to this
            // row, so tmp and index_num_edit refer to the same numero below.
            int tmp = dgv_numero.SelectedCells[0].RowIndex;
            string short_name = "";
            string path_file_audio = "";
            string path_file_numrs2 = "";

            // appelle MakeRS2Name en mode renommage
            if (!MakeRS2Name("numrename", out short_name, out path_file_audio,
                out path_file_numrs2, (string)dgv_numero.Rows[tmp].Cells["name"].Value,
                (string)dgv_numero.Rows[tmp].Cells["num_file"].Value)) return;

            // The first light row follows the numero name only while it still equals that name.
            // Renaming Intro to Ouverture updates a first comment reading Intro, but a first
            // comment of - stays as it is.
            if (dgv_lumiere.Rows[0].Cells["lum_comm"].Value.ToString() ==
                dgv_numero.Rows[index_num_edit].Cells["name"].Value.ToString())
            {
                dgv_lumiere.Rows[0].Cells["lum_comm"].Value = short_name;
            }

            dgv_numero.Rows[index_num_edit].Cells["name"].Value = short_name;
            SaveNumero();
        }

        private void supprimerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dgv_numero_Supprimer();
        }

        private void dgv_numero_Supprimer()
        {
            // Deletion is refused in show mode, so the stop call next never reaches its show-mode
            // confirmation; it only stops the player and light timer and resets the trigger
            // colours.
            if (AppSets.ModeEnCours == Constants.mode_show) return;

            btn_Stop_Click(null, null);

            // Removing rows changes cell states; the flag keeps CellStateChanged from calling
            // CheckNumSave during the deletion.
            disable_check_numsave = true;

            foreach (DataGridViewCell cc in dgv_numero.SelectedCells)
            {
                if (cc.RowIndex != -1)
                    dgv_numero.Rows.RemoveAt(cc.RowIndex);
            }

            // After deletion nothing is being edited: the light grid is emptied, index_num_edit
            // becomes -1, and the numero is marked unchanged while the regie is marked for saving.
            dgv_lumiere.Rows.Clear();
            dgv_numero.CurrentCell = null;
            index_num_edit = -1;

            AppSets.ClearSaveNum();
            disable_check_numsave = false;

            AppSets.RequestSaveRegie();
        }

        private void enregistrertoolStripMenuItem1_Click(object sender, EventArgs e)
        {
            SaveNumero();
        }

        private void coupertoolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // A visible lab_warn_num is taken as the sign of unsaved light edits, which are saved
            // before the rows leave the grid.
            if (lab_warn_num.Visible)
            {
                SaveNumero();
            }

            // cut_rows holds the removed row objects themselves, so a paste reinserts the same
            // rows with their cell values; a new cut discards whatever an earlier cut held.
            cut_rows.Clear();

            foreach (DataGridViewCell cc in dgv_numero.SelectedCells)
            {
                cut_rows.Add(dgv_numero.Rows[cc.RowIndex]);
                dgv_numero.Rows.RemoveAt(cc.RowIndex);
            }

            dgv_numero.ClearSelection();
            dgv_lumiere.Rows.Clear();

            AppSets.ClearSaveNum();
            AppSets.RequestSaveRegie();
        }

        private void collertoolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Nothing cut means nothing pasted; cut_rows is emptied afterwards, so each cut can be
            // pasted only once.
            if (cut_rows.Count == 0)
            {
                return;
            }

            // With a numero being edited, every row is inserted at that same index and pushes
            // earlier inserts down, so the block ends up in reverse cut_rows order above the
            // edited row. index_num_edit goes up by one per row to keep following it. Example:
            // edited row 2 and three cut rows put them at rows 2 to 4 and the edited row at 5.
            if (index_num_edit != -1)
            {
                int tmp = index_num_edit;
                for (int i = 0; i < cut_rows.Count; i++)
                {
                    dgv_numero.Rows.Insert(tmp, cut_rows[i]);
                    index_num_edit++;
                }
            }
            else
            {
                // Without a numero being edited, rows are appended from last to first, giving the
                // same reverse order at the end of the grid.
                for (int i = 0; i < cut_rows.Count; i++)
                {
                    dgv_numero.Rows.Add(cut_rows[cut_rows.Count - 1 - i]);
                }
            }

            cut_rows.Clear();

            AppSets.RequestSaveRegie();
        }

        //=========================================================
        // PANNEAU DE COMMANDE
        //=========================================================

        private void btn_Play_Click(object sender, EventArgs e)
        {
            // Mute is lifted and the volume set to 100 on every play.
            player.settings.mute = false;
            player.settings.volume = 100;

            // Only a stopped player restarts the cue list at index_start_lumiere; resuming from
            // pause keeps index_lumiere where it was.
            if (player.playState == WMPLib.WMPPlayState.wmppsStopped)
            {
                index_lumiere = index_start_lumiere;
            }

            player.controls.play();
            // Clears any waiting state before tmr_Lumiere is enabled to drive the cues.
            b_waiting_next = false;
            wait_for_player_stop = false;

            tmr_Lumiere.Enabled = true;

            if (AppSets.ModeEnCours == Constants.mode_show)
            {
                // The start report is mailed and logged only on the first play (status 0);
                // resuming from pause (status 2) skips it. It lists the start numero, the regie,
                // the duration shown in tx_cpt[0, 2] and every numero in grid order.
                if (player_spec_status == 0)
                {
                    string ss;

                    if (app_time_sync)
                        ss = " - NTP sync";
                    else
                        ss = " - NTP not sync";

                    string s = "Lecture spectacle démarrée le " + AccuTime().ToString("dd/MM/yyyy à HH:mm") + ss;
                    s += System.Environment.NewLine + "  Numéro de démarrage = " + dgv_numero["name", index_numero].Value.ToString();
                    s += System.Environment.NewLine + "  Régie = " + name_regie;
                    s += System.Environment.NewLine + "  Durée = " + tx_cpt[0, 2].Text;

                    for (int i = 0; i < dgv_numero.Rows.Count; i++)
                    {
                        s += System.Environment.NewLine + "    " + dgv_numero.Rows[i].Cells["name"].Value.ToString();
                    }

                    RemMon.SendEmail("Lecture démarrée", s, "", "suivi@regie-synchro.example");

                    AppSets.WriteLog(s);
                }

                // Status 1 marks the show as running; the mode, regie-open, recent-regies and
                // start-numero menus stay disabled until a confirmed Stop enables them again.
                player_spec_status = 1;
                tmr_Cligno_Enchaine.Enabled = true;

                // désactiver les menus
                modeMainMenuItem.Enabled = false;
                MenuFichierRegieOpen.Enabled = false;
                MenuFichierRecentRegie.Enabled = false;
                cMenu3SetStartNumero.Enabled = false;
            }
        }

        private void btn_Pause_Click(object sender, EventArgs e)
        {
            // Pausing a running show needs confirmation; in edit mode, or when already paused, it
            // pauses directly. Status becomes 2 in every mode.
            if (AppSets.ModeEnCours == Constants.mode_show && player_spec_status == 1)
            {
                // demander confirmation
                DialogResult d = MessageBox.Show(this, "Mettre en pause, êtes vous sûr ?", "Spectacle en cours",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                if (d == DialogResult.Cancel) return;
            }

            player_spec_status = 2;
            player.controls.pause();
        }

        private void btn_Stop_Click(object sender, EventArgs e)
        {
            // The confirmation, report and reset happen only in show mode once the show has
            // started or is paused; otherwise the button just stops playback below.
            if (AppSets.ModeEnCours == Constants.mode_show && player_spec_status != 0)
            {
                // demander confirmation
                DialogResult d = MessageBox.Show(this, "Arrêter, êtes vous sûr ?", "Spectacle en cours",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                if (d == DialogResult.Cancel)
                {
                    return;
                }

                // envoyer un mail
                string ss;

                if (app_time_sync)
                    ss = " - NTP sync";
                else
                    ss = " - NTP not sync";

                string s = "Lecture spectacle stoppée le " + AccuTime().ToString("dd/MM/yyyy à HH:mm") + ss;
                s += System.Environment.NewLine + "  Régie = " + name_regie;
                s += System.Environment.NewLine + "  Numéro = " + dgv_numero.Rows[index_numero].Cells["name"].Value.ToString();
                s += System.Environment.NewLine + "  Position numéro = " + tx_cpt[1, 1].Text + " / " + tx_cpt[1, 0].Text;
                s += System.Environment.NewLine + "  Position spectacle = " + tx_cpt[0, 1].Text + " / " + tx_cpt[0, 0].Text;


                AppSets.WriteLog(s);
                AppSets.FlushLog();
                RemMon.SendEmail("Lecture stoppée", s, Path.Combine(AppSets.RsFolder, "download", "log.txt"), "suivi@regie-synchro.example");

                // Back to status 0: waiting is cleared, the menus are enabled again and the regie
                // is re-initialised from index_start_numero.
                player_spec_status = 0;
                b_waiting_next = false;

                tmr_Cligno_Enchaine.Enabled = true;

                // réactiver les menus
                modeMainMenuItem.Enabled = true;
                MenuFichierRegieOpen.Enabled = true;
                MenuFichierRecentRegie.Enabled = true;
                cMenu3SetStartNumero.Enabled = true;

                InitRegie(index_start_numero);
            }

            // Every stop also clears the highlight colour of each lum_trig cell, so no cue stays
            // marked.
            player.controls.stop();
            tmr_Lumiere.Enabled = false;

            for (int i = 0; i < dgv_lumiere.Rows.Count; i++)
            {
                dgv_lumiere.Rows[i].Cells["lum_trig"].Style.BackColor = Color.Empty;
            }
        }

        private void btn_Manuel_Lum_Click(object sender, EventArgs e)
        {
            SetModeLum(Constants.lum_manuel);
        }

        private void btn_Auto_Lum_Click(object sender, EventArgs e)
        {
            SetModeLum(Constants.lum_auto);
        }

        private void btn_Retarde_Lum_Click(object sender, EventArgs e)
        {
            // Sans retard en cours, le bouton en arme un ; sinon il le libère
            if (AppSets.LumRetard == Constants.lum_retard_off)
            {
                AppSets.LumRetard = Constants.lum_retard_man_on;
                // tmr_ClignoAttente is switched on only when arming; releasing just changes
                // LumRetard and leaves the timer as it is.
                tmr_ClignoAttente.Enabled = true;
            }
            else
            {
                AppSets.LumRetard = Constants.lum_retard_released;
            }
        }

        private void btn_Premier_Lum_Click(object sender, EventArgs e)
        {
            // Sending the first cue by hand works only while the player is not playing and the
            // list has a row; index_lumiere is reset to the start cue, and step_one_sent records
            // that the cue went out.
            if (player.playState != WMPLib.WMPPlayState.wmppsPlaying
                && dgv_lumiere.RowCount >= 1)
            {
                index_lumiere = index_start_lumiere;
                Trig_Lumiere(index_lumiere);
                step_one_sent = true;
            }
        }

        private void btn_Insert_Lum_Click(object sender, EventArgs e)
        {
            // A light can be inserted only when exactly one numero cell is selected and that row
            // has a name.
            if (dgv_numero.SelectedCells.Count != 1) return;

            int tmp = dgv_numero.SelectedCells[0].RowIndex;
            
            if (dgv_numero.Rows[tmp].Cells["name"].Value == null) return;

            // The new cue takes the current playback position, kept as text with three decimals in
            // lum_time and as raw seconds in lum_dtime, and carries the numero's unitag.
            double d = player.controls.currentPosition;

            dgv_lumiere.Rows.Add("-", false, TimDoubleToString(d, 3), false, "000", d,
                (string)dgv_numero.Rows[tmp].Cells["unitag"].Value);

            // Sorting on the numeric lum_dtime column, not the text, puts the cue in time order
            // among the others.
            dgv_lumiere.Sort(dgv_lumiere.Columns["lum_dtime"], System.ComponentModel.ListSortDirection.Ascending);
        }

        //==================================================================
        // SELECTION UN NUMERO
        //==================================================================

        private void dgv_numero_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            // In show mode any selection is undone at once, so the numero list cannot be reloaded
            // during a show.
            if (AppSets.ModeEnCours == Constants.mode_show)
            {
                dgv_numero.ClearSelection();
                return;
            }

            // CheckNumSave is skipped while disable_check_numsave is set during the code's own row
            // moves.
            if (!disable_check_numsave)
            {
                CheckNumSave();
            }

            // Any selection change stops playback and empties the light grid before deciding what
            // to load.
            player.controls.stop();
            tmr_Lumiere.Enabled = false;
            dgv_lumiere.Rows.Clear();

            // Zero or several selected cells leave no numero in edit (-1) and nothing to save.
            if (dgv_numero.SelectedCells.Count != 1)
            {
                index_num_edit = -1;
                AppSets.ClearSaveNum();
                return;
            }

            index_num_edit = dgv_numero.SelectedCells[0].RowIndex;

            // aud_file holds a path relative to RsFolder; num_file is handed to ReadLumiere as
            // stored.
            string wav_file = dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value.ToString();
            wav_file = Path.Combine(AppSets.RsFolder, wav_file);

            // Filling the light grid can raise RowsAdded, which requests a numero save; the
            // ClearSaveNum call at the end resets this, so a freshly loaded numero counts as
            // unchanged.
            ReadLumiere(dgv_numero.Rows[index_num_edit].Cells["num_file"].Value.ToString());

            // The light start index goes back to 0 for each newly selected numero before the
            // player is loaded.
            index_start_lumiere = 0;
            LoadPlayer(-1, wav_file);
            CalcDureeRegie();

            // indiquer que le fichier est ok
            AppSets.ClearSaveNum();
        }

        private void dgv_numero_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // ca sert à rien du tout ......
        }

        private void dgv_numero_KeyDown(object sender, KeyEventArgs key)
        {
            // Keyboard edits to the numero list are ignored in show mode; Delete, Ctrl+X, Ctrl+V
            // and Ctrl+S go to the same handlers as the context menu.
            if (AppSets.ModeEnCours == Constants.mode_show) return;

            // KeyCode plutôt que KeyValue : sous Mono, KeyValue contient aussi les modificateurs
            if (key.KeyValue == (int)Keys.Delete)
            {
                // suppr
                dgv_numero_Supprimer();
            }
            else if (key.KeyCode == Keys.X && key.Control)
            {
                // ctrl X
                coupertoolStripMenuItem1_Click(null, null);
            }
            else if (key.KeyCode == Keys.V && key.Control)
            {
                // ctrl V
                collertoolStripMenuItem1_Click(null, null);
            }
            else if (key.KeyCode == Keys.S && key.Control)
            {
                // Sauve
                SaveNumero();
            }
        }

        private void cMenu3SetStartNumero_Click(object sender, EventArgs e)
        {
            // index_dgv_numero is the row last right-clicked in show mode (see MouseDown); it
            // becomes the start numero, is selected, and the regie is re-initialised from it.
            index_start_numero = index_dgv_numero;
            dgv_numero["name", index_start_numero].Selected = true;
            InitRegie(index_start_numero);
        }

        private void cMenu3DefSuivant_Click(object sender, EventArgs e)
        {
            PaintCellNumeroEnSuivant(index_dgv_numero);
        }

        private void dgv_numero_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only with the left button held and once the pointer leaves
            // dragBoxFromMouseDown; Empty means no drag was armed.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    dgv_numero.DoDragDrop(dgv_numero.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                }
            }
        }

        private void dgv_numero_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click in show mode only records the row for the context menu; a left-click
            // in edit mode arms a drag; any other press disarms it.
            if (AppSets.ModeEnCours == Constants.mode_show && e.Button == MouseButtons.Right)
            {
                index_dgv_numero = dgv_numero.HitTest(e.X, e.Y).RowIndex;
            }
            else if (AppSets.ModeEnCours == Constants.mode_edit && e.Button == MouseButtons.Left)
            {
                rowIndexFromMouseDown = dgv_numero.HitTest(e.X, e.Y).RowIndex;
                if (rowIndexFromMouseDown != -1)
                {
                    // The drag box is SystemInformation.DragSize centred on the press point.
                    // Example: a 4×4 size pressed at (100, 50) gives a box starting at (98, 48);
                    // moving to (103, 50) leaves it and starts the drag.
                    Size dragSize = SystemInformation.DragSize;

                    dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
                                                                   e.Y - (dragSize.Height / 2)),
                                                                   dragSize);
                }
                else
                    dragBoxFromMouseDown = Rectangle.Empty;
            }
            else
            {
                dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        private void dgv_numero_DragOver(object sender, DragEventArgs e)
        {
            // The Move effect is granted only when bit 32 of KeyState is set; without it, the drop
            // below is not treated as a move.
            if ((e.KeyState & 32) == 32)
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void dgv_numero_DragDrop(object sender, DragEventArgs e)
        {
            // The drop's screen coordinates are converted to grid coordinates to find the target
            // row; a drop outside any row (-1) is ignored.
            Point clientPoint = dgv_numero.PointToClient(new Point(e.X, e.Y));

            rowIndexOfItemUnderMouseToDrop = dgv_numero.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            if (e.Effect == DragDropEffects.Move && rowIndexOfItemUnderMouseToDrop != -1)
            {
                DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;

                // The dragged row object is taken out at its original index and put back at the
                // target index, then selected, and the regie is marked for saving.
                dgv_numero.Rows.RemoveAt(rowIndexFromMouseDown);
                dgv_numero.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);

                dgv_numero.ClearSelection();
                dgv_numero.Rows[rowIndexOfItemUnderMouseToDrop].Cells["name"].Selected = true;
                AppSets.RequestSaveRegie();
            }
        }

        private void dgv_lumiere_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // In show mode, the light selection and current cell are cleared at once.
            if (AppSets.ModeEnCours == Constants.mode_show)
            {
                dgv_lumiere.ClearSelection();
                dgv_lumiere.CurrentCell = null;
                return;
            }

            // Clicks on the attente or is_bo columns start tmr_Check_Lumiere; other columns are
            // handled when editing ends, in CellEndEdit.
            if (e.ColumnIndex == dgv_lumiere.Columns["attente"].Index
                || e.ColumnIndex == dgv_lumiere.Columns["is_bo"].Index
                )
            {
                tmr_Check_Lumiere.Enabled = true;
            }
        }

        //=================================================================
        // DATA GRID VIEW VERIF SAISIE
        //=================================================================

        public void dgv_lumiere_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Time column: an empty cell counts as 0; a parsed time is capped at the selected
            // numero's duration, rewritten with three decimals and copied as seconds into
            // lum_dtime. Example: on a 180 s numero, a value reading as 200 s becomes 180 after a
            // warning.
            if (e.ColumnIndex == dgv_lumiere.Columns.IndexOf(dgv_lumiere.Columns["lum_time"]))
            {
                // vérifier durée
                if (dgv_lumiere[e.ColumnIndex, e.RowIndex].Value == null)
                {
                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = "0";
                }

                if (TimStringToDouble(dgv_lumiere[e.ColumnIndex, e.RowIndex].Value.ToString(), out double d))
                {
                    if (d > (double)dgv_numero.Rows[dgv_numero.SelectedCells[0].RowIndex].Cells["duration"].Value)
                    {
                        MessageBox.Show("Temps supérieur à la durée du fichier audio" , "Erreur");
                        d = (double)dgv_numero.Rows[dgv_numero.SelectedCells[0].RowIndex].Cells["duration"].Value;
                    }

                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = TimDoubleToString(d, 3);

                    dgv_lumiere.Rows[e.RowIndex].Cells["lum_dtime"].Value = d;
                    // sort_dgv_lum only flags that the grid needs sorting by time; no sort happens
                    // here.
                    sort_dgv_lum = true;
                }
                else
                {
                    // Bad text is replaced by the last valid time from lum_dtime, and the method
                    // returns before RequestSaveNum, so this edit does not mark the numero as
                    // changed.
                    MessageBox.Show("Valeur incorrecte" + System.Environment.NewLine + "Format 1:23:45.678", "Erreur");
                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = TimDoubleToString((double)dgv_lumiere.Rows[e.RowIndex].Cells["lum_dtime"].Value, 3);
                    return;
                }
            }
            else if (e.ColumnIndex == dgv_lumiere.Columns.IndexOf(dgv_lumiere.Columns["lum_trig"]))
            {
                // Trigger column: integers from 0 to 255 are kept as three digits, so 7 becomes
                // 007; an empty cell ends up as 000, and 300 or text is refused and reset to 000.
                int tmp2 = 0;

                if (dgv_lumiere[e.ColumnIndex, e.RowIndex].Value == null)
                {
                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = "0";
                }

                if (!int.TryParse(dgv_lumiere[e.ColumnIndex, e.RowIndex].Value.ToString(), out tmp2)
                    || tmp2 < 0
                    || tmp2 > 255)
                {
                    MessageBox.Show("La valeur de déclenchement doit être comprise entre 0 et 255",
                        "Erreur",
                        MessageBoxButtons.OK );

                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = "000";
                }
                else
                {
                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = tmp2.ToString("000");
                }
            }
            else if (e.ColumnIndex == dgv_lumiere.Columns.IndexOf(dgv_lumiere.Columns["lum_comm"]))
            {
                // An emptied comment becomes -.
                if (dgv_lumiere[e.ColumnIndex, e.RowIndex].Value == null)
                {
                    dgv_lumiere[e.ColumnIndex, e.RowIndex].Value = "-";
                }
            }

            // Reached for every column except a rejected time, so any other edit marks the numero
            // as changed.
            AppSets.RequestSaveNum();
        }

        private void cMenu2_supprimer_Click(object sender, EventArgs e)
        {
            dgv_lumiere_Supprimer();
        }

        private void dgv_lumiere_KeyDown(object sender, KeyEventArgs key)
        {
            // Delete removes the selected lights and Ctrl+S saves; there is no show-mode test
            // here, but dgv_lumiere_Supprimer makes its own.
            if (key.KeyValue == (int)Keys.Delete)
            {
                dgv_lumiere_Supprimer();
            }
            else if (key.KeyCode == Keys.S && key.Control)
            {
                // Sauve
                SaveNumero();
            }            
        }

        private void dgv_lumiere_Supprimer()
        {
            // Show mode blocks deletion; otherwise the row of each selected cell is removed.
            if (AppSets.ModeEnCours == Constants.mode_show) return;

            foreach (DataGridViewCell cc in dgv_lumiere.SelectedCells)
            {
                if (cc.RowIndex != -1)
                {
                    dgv_lumiere.Rows.RemoveAt(cc.RowIndex);
                }
            }

            // remettre une ligne par défaut si la liste est vide
            if (dgv_lumiere.Rows.Count == 0)
            {
                // An emptied list gets the default first light back (time 0, trigger 000, comment
                // set to the numero name, its unitag), so a numero keeps at least one row; this
                // reads the selected numero cell.
                int tmp = dgv_numero.SelectedCells[0].RowIndex;
                dgv_lumiere.Rows.Add((string)dgv_numero.Rows[tmp].Cells["name"].Value, false, TimDoubleToString(0, 3), false, "000", 0d,
                    (string)dgv_numero.Rows[tmp].Cells["unitag"].Value);
            }
        }

        private void dgv_lumiere_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Every row addition or removal, including those made by code, marks the numero as
            // needing a save; callers that load rows clear the flag afterwards.
            AppSets.RequestSaveNum();
        }

        private void dgv_lumiere_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            AppSets.RequestSaveNum();
        }

        //=================================================================
        // GESTION COMMUN
        //=================================================================

        public static DateTime AccuTime()
        {
            // Adds app_stpwatch's elapsed milliseconds to app_time; for example, 10:00:00 plus
            // 1500 ms gives 10:00:01.500.
            return app_time.AddMilliseconds(app_stpwatch.ElapsedMilliseconds);
        }

        private void ClearRegie()
        {
            // With file_regie null, rename is refused until the regie is saved under a name; both
            // save flags are cleared along with the grids.
            file_regie = null;
            name_regie = null;
            Text = titre_mainform;
            dgv_numero.Rows.Clear();
            dgv_lumiere.Rows.Clear();
            AppSets.ClearSaveNum();
            AppSets.ClearSaveRegie();
            duree_regie = 0;
        }

        private bool VerifPassword(string prompt="", bool use_pw_char=true)
        {
            // retourne true si ok

            bool ret=true;

            // Returns true at once when the registry holds no password; otherwise the dialog is
            // shown 200 pixels below and to the right of the main window.
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
            string pw = (string)rk.GetValue("password", "");
            rk.Close();

            if(pw!="")
            {
                // saisir le mot de passe
                using(FormPassword fpw=new(prompt, use_pw_char))
                {
                    Point pt = Location;
                    pt.Offset(new Point(200, 200));

                    fpw.Location=pt;
                    fpw.StartPosition=FormStartPosition.Manual;

                    DialogResult dr= fpw.ShowDialog(this);
                    if(dr==DialogResult.Cancel)
                    {
                        ret=false;
                    }
                    else
                    {
                        // comparer avec pw
                        if (fpw.password!=pw)
                        {
                            // The comparison is exact and case-sensitive; a wrong entry gives one
                            // message and returns false, with no retry.
                            MessageBox.Show(this, "Mot de passe incorrect");
                            ret=false;
                        }
                    }
                }
            }

            return ret;
        }

        private DialogResult NameExist(string name, string s, string file_to_exclude="")
        {
            // retourne OK si pas trouvé
            DialogResult dr=DialogResult.OK;

            // Each file in RsFolder with the given extension is opened and its first line is
            // compared with the name, ignoring case through ToUpper. A match in file_to_exclude is
            // skipped, so renaming an item to its own name is not counted as a duplicate.
            string[] file_en_liste = Directory.GetFiles(AppSets.RsFolder, "*." + s);

            foreach (string file in file_en_liste)
            {
                StreamReader sr = new(file);

                try
                {
                    // première ligne du fichier contient le nom
                    string nom_en_cours = sr.ReadLine();

                    if (nom_en_cours.ToUpper() == name.ToUpper())
                    {
                        if(file!=file_to_exclude)
                        {
                            // The first duplicate shows a Retry/Cancel box whose answer is
                            // returned; no match returns OK. An empty file makes ReadLine return
                            // null, the comparison throws, and the catch moves on to the next
                            // file.
                            dr=MessageBox.Show(this, "Ce nom est déjà utilisé.", "Doublon détecté", MessageBoxButtons.RetryCancel);
                            sr.Close();
                            break;
                        }

                    }
                }
                catch
                {
                }

                sr.Close();
            }

            return dr;
        }
    }
}

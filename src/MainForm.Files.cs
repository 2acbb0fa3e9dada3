/*
 * Loads and saves the files kept in AppSets.RsFolder and keeps the form's two grids in step with
 * them. A regie file holds its display name and then one act file name per line. OpenRegie reads
 * it and passes each act to ReadNumero, which adds a row to dgv_numero, while ReadLumiere fills
 * dgv_lumiere with one act's trigger lines as parsed by GetLigneLum. SaveNumero, SaveNewNumero and
 * SaveRegie write the same layouts back, storing durations and times as the decimal text of each
 * double's 64-bit pattern. New file names are the user's text plus a 14-digit stamp from
 * MakeUnitag, which GetUnitag later cuts back out, and the current-user registry key holds the
 * audio-scroll setting and an id used to spot a second running copy.
 */
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Regie_Synchro2
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Rebuilds both list_recent_regie and the recent submenu from recentregie.txt, so the file
        /// is the only source and the menu is rebuilt after each SaveRecentRegie. Each line is
        /// "name|file", split at the first pipe, so a name cannot hold a pipe but the file part
        /// can; a line with no pipe makes Substring throw.
        /// </summary>
        private void MakeMenuLastRegies()
        {
            //--------------------------------------
            //inscription dans le submenu fichier
            //--------------------------------------
            list_recent_regie.Clear();
            // Both are emptied before the existence check, so a missing recentregie.txt leaves an
            // empty submenu rather than stale entries.
            MenuFichierRecentRegie.DropDownItems.Clear();
            if (!File.Exists(Path.Combine(AppSets.RsFolder, "recentregie.txt")))
                return;

            StreamReader F = new StreamReader(Path.Combine(AppSets.RsFolder, "recentregie.txt"), Encoding.UTF8);
            string l;
            Recent_Regies recent;

            while (!F.EndOfStream)
            {
                l = F.ReadLine()!;
                recent.regie_name = l.Substring(0, l.IndexOf("|"));
                recent.regie_file = l.Substring(l.IndexOf("|") + 1, l.Length - l.IndexOf("|") - 1);
                // Entries whose regie file is gone from RsFolder are dropped here, and because the
                // list is only written back by SaveRecentRegie, they disappear from the file at
                // the next save.
                if (File.Exists(Path.Combine(AppSets.RsFolder, recent.regie_file)))
                {
                    // Recent_Regies is assigned field by field before use, so it is a value type
                    // and each Add stores a copy; reusing the same local on the next pass does not
                    // change entries already added.
                    list_recent_regie.Add(recent);
                }
            }

            F.Close();
            int i = 0;
            foreach (Recent_Regies item in list_recent_regie)
            {
                ToolStripMenuItem itm = new ToolStripMenuItem();
                MenuFichierRecentRegie.DropDownItems.AddRange(new ToolStripItem[] { (itm) });
                itm.Size = new Size(118, 22);
                itm.Text = item.regie_name;
                // The Tag is the entry's position in list_recent_regie, which
                // MenuRecentRegie_Click uses as an index; menu order and list order must stay the
                // same for this to hold.
                itm.Tag = i;
                itm.Click += MenuRecentRegie_Click;
                i++;
            }
        }

        /// <summary>
        /// Opens the regie behind a recent-menu item, looking up the file through the item's Tag
        /// index into list_recent_regie.
        /// </summary>
        private void MenuRecentRegie_Click(object? sender, EventArgs e)
        {
            ToolStripMenuItem? item = (ToolStripMenuItem)sender!;
            int i = (int)item!.Tag!;
            OpenRegie(list_recent_regie[i].regie_file);
        }

        /// <summary>
        /// Moves the current regie (file_regie) to the head of the recent list, writes at most the
        /// first ten entries to recentregie.txt and rebuilds the menu. With new_name given, an
        /// entry matching file_regie is replaced by one carrying the new name; if none matches,
        /// nothing is added. Without new_name, a matching entry is moved to the front, or a new one
        /// built from name_regie is inserted there.
        /// </summary>
        private void SaveRecentRegie(string new_name = "")
        {
            if (new_name != "")
            {
                foreach (Recent_Regies item in list_recent_regie)
                {
                    if (item.regie_file == file_regie)
                    {
                        // The break right after changing the list is needed: continuing a foreach
                        // over a List after Remove or Insert throws an InvalidOperationException.
                        list_recent_regie.Remove(item);
                        Recent_Regies recent;
                        recent.regie_file = file_regie;
                        recent.regie_name = new_name;
                        list_recent_regie.Insert(0, recent);
                        break;
                    }
                }
            }
            else
            {
                // is_new stays true only when no entry has file_regie as its file, and only then
                // is a fresh entry added, so each file appears at most once.
                bool is_new = true;
                foreach (Recent_Regies item in list_recent_regie)
                {
                    if (item.regie_file == file_regie)
                    {
                        list_recent_regie.Remove(item);
                        list_recent_regie.Insert(0, item);
                        is_new = false;
                        break;
                    }
                }

                if (is_new)
                {
                    Recent_Regies recent;
                    recent.regie_file = file_regie;
                    recent.regie_name = name_regie;
                    list_recent_regie.Insert(0, recent);
                }
            }

            // The file is overwritten, not appended, and opened as UTF-8 to match the reader in
            // MakeMenuLastRegies.
            StreamWriter F = new StreamWriter(Path.Combine(AppSets.RsFolder, "recentregie.txt"), false, Encoding.UTF8);
            int i = 0;
            foreach (Recent_Regies item in list_recent_regie)
            {
                F.WriteLine(item.regie_name + "|" + item.regie_file);
                i++;
                // Caps the saved list at ten; with eleven entries in memory the oldest one is not
                // written and is gone after the menu is rebuilt from the file.
                if (i >= 10) break;
            }

            F.Close();
            // Rebuilding re-reads the file, which also drops any entry whose regie file no longer
            // exists.
            MakeMenuLastRegies();
        }

        /// <summary>
        /// Reads the audio-scroll setting from the registry key, creating the key when absent, and
        /// mirrors it in the menu check state.
        /// </summary>
        private void GetScrollAudio()
        {
            RegistryKey pLogicielKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            // The default of 1 unboxes to CheckState.Checked, since Unchecked, Checked and
            // Indeterminate are 0, 1 and 2.
            AudioScroll = (CheckState)pLogicielKey.GetValue("audioscroll", 1);
            pLogicielKey.Close();
            MenuReglageScrollAudio.CheckState = AudioScroll;
        }

        /// <summary>
        /// Stores the menu's current check state under the same registry value that GetScrollAudio
        /// reads, as its integer value.
        /// </summary>
        private void SetScrollAudio()
        {
            RegistryKey pLogicielKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            AudioScroll = MenuReglageScrollAudio.CheckState;
            pLogicielKey.SetValue("audioscroll", (int)AudioScroll);
            pLogicielKey.Close();
        }

        /// <summary>
        /// Decides whether another copy is already running through a shared registry value. A
        /// stored "0" (never set) means none: a fresh tag is stored and kept as instance_id.
        /// Otherwise a fresh tag is written, the method waits three seconds and reads the value
        /// back; if it changed, another copy has put its own id back through InstanceAlive and the
        /// method returns true. This relies on InstanceAlive running in the live copy within those
        /// three seconds.
        /// </summary>
        private bool InstanceExists()
        {
            bool exists = false;
            RegistryKey pLogicielKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            string instance = pLogicielKey.GetValue("instance_id", "0")!.ToString()!;

            if (instance == "0")
            {
                instance_id = MakeUnitag();
                pLogicielKey.SetValue("instance_id", instance_id);
                pLogicielKey.Close();
            }
            else
            {
                string inst = MakeUnitag();
                pLogicielKey.SetValue("instance_id", inst);
                pLogicielKey.Close();
                // Blocks the calling thread for three seconds; once any id has been stored, each
                // start takes this path and pays the wait.
                Thread.Sleep(3000);

                pLogicielKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
                instance = pLogicielKey.GetValue("instance_id", "0")!.ToString()!;
                pLogicielKey.Close();

                // Still holding the tag just written means no running copy answered, so this copy
                // takes that tag as its own id.
                if (instance == inst)
                {
                    instance_id = inst;
                }
                else
                {
                    exists = true;
                }
            }

            return exists;
        }

        /// <summary>
        /// The answering side of InstanceExists: when the stored id differs from this copy's id,
        /// another launch has overwritten it, so the id is written back and a minimized window is
        /// restored so the running copy becomes visible.
        /// </summary>
        private void InstanceAlive()
        {
            RegistryKey pLogicielKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2");
            string instance = pLogicielKey.GetValue("instance_id", "0")!.ToString()!;
            if (instance != instance_id)
            {
                pLogicielKey.SetValue("instance_id", instance_id);
                if (WindowState == FormWindowState.Minimized)
                {
                    WindowState = FormWindowState.Normal;
                }
            }

            pLogicielKey.Close();
        }

        /// <summary>
        /// Loads a regie by file name from RsFolder, replacing both grids, the window title and the
        /// unsaved-change state; a null name or a missing file leaves the current content
        /// untouched.
        /// </summary>
        private void OpenRegie(string? fname)
        {
            if (fname == null)
                return;
            // Raised while the grids are cleared and refilled, and lowered at the end even when
            // the file is missing.
            disable_check_numsave = true;
            // Only the bare file name is kept, so a full path from a dialog or the recent list
            // resolves inside RsFolder, and file_regie stores just the name that SaveRegie and the
            // recent list expect.
            fname = Path.GetFileName(fname);
            if (File.Exists(Path.Combine(AppSets.RsFolder, fname)))
            {
                file_regie = fname;
                dgv_numero.Rows.Clear();
                dgv_lumiere.Rows.Clear();
                StreamReader F = new StreamReader(Path.Combine(AppSets.RsFolder, file_regie));
                // The first line is the display name; every later line is an act file name handed
                // to ReadNumero, which may prompt, delete or skip an unreadable act, so the grid
                // can end up with fewer rows than listed.
                name_regie = F.ReadLine()!;
                this.Text = name_regie + " - " + titre_mainform;
                while (!F.EndOfStream)
                {
                    ReadNumero(F.ReadLine()!);
                }
                F.Close();
                // SetMode runs after all rows exist because in edit mode it selects row 0 and
                // loads that act's light lines.
                SetMode();

                AppSets.ClearSaveNum();
                AppSets.ClearSaveRegie();
                // The player is loaded only when at least one act row was added; an empty regie
                // still updates the title and the recent list.
                if (dgv_numero.Rows.Count != 0)
                    LoadPlayer(0, "");
                //ajout du menu recent
                SaveRecentRegie();
            }
            disable_check_numsave = false;
        }


        /// <summary>
        /// Reads an act file's three header lines (name, audio file, duration) and adds one
        /// dgv_numero row, returning its index, or -1 after a message box when the act file or its
        /// audio file is missing, a header line is absent or the duration text is not a number.
        /// Unlike ReadNumero, it offers neither deletion nor editing and adds the row with
        /// Rows.Add(values).
        /// </summary>
        private int ReadNumero_rem(string filename)
        {
            if (!File.Exists(Path.Combine(AppSets.RsFolder, filename)))
            {
                MessageBox.Show(this,
                    "Le fichier " + Path.Combine(AppSets.RsFolder, filename) + " est introuvable",
                    "Erreur", MessageBoxButtons.OK, MessageBoxIcon.None);
                return -1;
            }
            StreamReader F = new StreamReader(Path.Combine(AppSets.RsFolder, filename));
            string? name_num = F.ReadLine();
            string? audio_num = F.ReadLine();
            string? duree_num = F.ReadLine();
            if (name_num == null || audio_num == null || duree_num == null)
            {
                MessageBox.Show(this,
                    "Le fichier " + Path.Combine(AppSets.RsFolder, filename) + " est corrompu",
                    "Erreur", MessageBoxButtons.OK, MessageBoxIcon.None);
                F.Close();
                return -1;
            }
            if (!File.Exists(Path.Combine(AppSets.RsFolder, audio_num)))
            {
                MessageBox.Show(this,
                    "Le fichier " + Path.Combine(AppSets.RsFolder, audio_num) + " est introuvable",
                    "Erreur", MessageBoxButtons.OK, MessageBoxIcon.None);
                F.Close();
                return -1;
            }

            ulong value = 0;
            if (!ulong.TryParse(duree_num, out value))
            {
                MessageBox.Show(this,
                    "Le fichier " + Path.Combine(AppSets.RsFolder, filename) + " est corrompu",
                    "Erreur", MessageBoxButtons.OK, MessageBoxIcon.None);
                F.Close();
                return -1;
            }

            // The duration is stored as the decimal text of the double's raw 64-bit pattern, so
            // 4611686018427387904 (2 to the power 62) reads back as 2.0; the cast through long
            // keeps the bits unchanged.
            double duration_num = BitConverter.Int64BitsToDouble((long)value);
            dgv_numero.Rows.Add(name_num, duration_num, audio_num, filename, GetUnitag(filename));
            F.Close();
            return dgv_numero.Rows.Count - 1;
        }

        /// <summary>
        /// Reads an act file's header and adds it as a dgv_numero row, returning the new row index
        /// or -1. All problems are gathered into one message; OK deletes the act file and Cancel
        /// opens it in Notepad, and in both cases no row is added. A missing act file returns -1
        /// after a plain message, and any exception is caught and shown.
        /// </summary>
        private int ReadNumero(string filename)
        {
            if (!File.Exists(Path.Combine(AppSets.RsFolder, filename)))
            {
                MessageBox.Show(this,
                    "Le fichier " + Path.Combine(AppSets.RsFolder, filename) + " est introuvable",
                    "Erreur", MessageBoxButtons.OK, MessageBoxIcon.None);
                return -1;
            }

            try
            {
                int erreur = 0;
                StreamReader F = new StreamReader(Path.Combine(AppSets.RsFolder, filename));
                string? name_num = F.ReadLine();
                string? audio_num = F.ReadLine();
                string? duree_num = F.ReadLine();
                F.Close();

                double duration_num = 0;
                // The message starts with the file path and collects one line per problem, so a
                // file missing both its audio name and duration reports both at once.
                string txt_err = "Le fichier " + Path.Combine(AppSets.RsFolder, filename) + " est corrompu";
                if (name_num == null)
                {
                    txt_err += Environment.NewLine + "Nom du numéro = null";
                    erreur = -1;
                }
                else
                {
                    txt_err += Environment.NewLine + "Nom du numéro : " + name_num;
                }

                if (audio_num == null)
                {
                    txt_err += Environment.NewLine + "Nom du fichier audio = null";
                    erreur = -1;
                }

                if (duree_num == null)
                {
                    txt_err += Environment.NewLine + "Durée du numéro = null";
                    erreur = -1;
                }

                // The audio check runs only when the audio line exists, since Path.Combine would
                // throw on null.
                if (audio_num != null && !File.Exists(Path.Combine(AppSets.RsFolder, audio_num)))
                {
                    txt_err += Environment.NewLine + "Le fichier audio " + Path.Combine(AppSets.RsFolder, audio_num) + " est introuvable";
                    erreur = -1;
                }

                ulong value = 0;
                // TryParse returns false for null as well as for non-numeric text, so a missing
                // duration line sets the error here too.
                if (!ulong.TryParse(duree_num!, out value))
                {
                    txt_err += Environment.NewLine + "Durée du numéro = null";
                    erreur = -1;
                }

                if (erreur == -1)
                {
                    txt_err += Environment.NewLine + "Cliquez OK pour supprimer ce fichier" + Environment.NewLine + "ou Annuler pour tenter de le corriger manuellement.";
                    var res = MessageBox.Show(this, txt_err, "Erreur", MessageBoxButtons.OKCancel, MessageBoxIcon.None);
                    if (res == DialogResult.OK)
                    {
                        // Deleting the act file while the regie still lists it means later loads
                        // report it as missing rather than corrupt.
                        File.Delete(Path.Combine(AppSets.RsFolder, filename));
                    }
                    else if (res == DialogResult.Cancel)
                    {
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.UseShellExecute = true;
                        info.FileName = "notepad.exe";
                        info.Arguments = Path.Combine(AppSets.RsFolder, filename);
                        Process.Start(info);
                    }
                }
                else
                {
                    duration_num = BitConverter.Int64BitsToDouble((long)value);
                    // Mono : Rows.Add(valeurs) rend la ligne courante avant de la remplir
                    DataGridViewRow row = new DataGridViewRow();
                    // CreateCells fills cells by position, so the values must follow dgv_numero's
                    // column order: name, duration, audio file, act file, unitag.
                    row.CreateCells(dgv_numero, name_num, duration_num, audio_num, filename, GetUnitag(filename));
                    dgv_numero.Rows.Add(row);
                    erreur = dgv_numero.Rows.Count - 1;
                }

                return erreur;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fonction ReadNumero : erreur" + Environment.NewLine + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Appends one act's light lines to dgv_lumiere without clearing it, so callers clear the
        /// grid first when they want a single act. Returns false when the file is missing. offset
        /// is added to every trigger time.
        /// </summary>
        private bool ReadLumiere(string filename, double offset = 0)
        {
            filename = Path.Combine(AppSets.RsFolder, filename);
            if (!File.Exists(filename))
                return false;

            StreamReader F = new StreamReader(filename);
            // Skips the three header lines that ReadNumero reads (name, audio file, duration);
            // only the trigger lines follow.
            for (int i = 0; i < 3; i++)
            {
                F.ReadLine();
            }

            Ligne_lumiere ligne;
            while (!F.EndOfStream)
            {
                ligne = GetLigneLum(F.ReadLine()!, offset);
                // The values follow dgv_lumiere's column order, and every row gets the unitag cut
                // from the act file name, which ties it to its act; GetUnitag uses only the file
                // name, so the full path in filename does not matter.
                dgv_lumiere.Rows.Add(ligne.comm, ligne.attente, ligne.time, ligne.bo, ligne.trig, ligne.dtime, GetUnitag(filename));
            }

            F.Close();
            return true;
        }

        /// <summary>
        /// Parses one "comm;bo;trig;time;attente;" line as written by SaveNumero. For
        /// "12;1;005;4611686018427387904;0;" with offset 10: comm "12", bo true, trig "005", time
        /// "00:02.000", dtime 12.0, attente false. The displayed time leaves the offset out, while
        /// dtime includes it.
        /// </summary>
        private Ligne_lumiere GetLigneLum(string ligne, double offset = 0)
        {
            Ligne_lumiere lum_ligne = default;
            // dtime keeps -1 when the line has no time field, a value distinct from any parsed
            // time of zero or more.
            lum_ligne.dtime = -1;
            lum_ligne.attente = false;
            string str;
            ulong value = 0;
            //extraction du numéro de ligne
            int pos = 0;
            int posvirg = ligne.IndexOf(";");
            if (posvirg != -1)
            {
                lum_ligne.comm = ligne.Substring(pos, posvirg);
            }
            // When a separator is missing, posvirg is -1 and pos becomes 0, so the next search
            // starts again from the line's beginning.
            pos = posvirg + 1;
            //extraction flag blackout
            posvirg = ligne.IndexOf(";", pos);
            if (posvirg != -1)
            {
                if (ligne.Substring(pos, posvirg - pos) == "1")
                {
                    lum_ligne.bo = true;
                }
                else
                {
                    lum_ligne.bo = false;
                }
            }

            pos = posvirg + 1;
            //extraction du canal trigger
            posvirg = ligne.IndexOf(";", pos);
            if (posvirg != -1)
                lum_ligne.trig = ligne.Substring(pos, posvirg - pos);

            //extraction du moment du trigger
            pos = posvirg + 1;
            posvirg = ligne.IndexOf(";", pos);
            if (posvirg != -1)
            {
                str = ligne.Substring(pos, posvirg - pos);
                if (ulong.TryParse(str, out value))
                {
                    lum_ligne.dtime = BitConverter.Int64BitsToDouble((long)value);
                    // The text is built before the offset is added, so the time column shows the
                    // time within the act.
                    lum_ligne.time = TimDoubleToString(lum_ligne.dtime);
                    lum_ligne.dtime += offset;//limite le temps du numéro si régie
                }
                else
                {
                    // An unreadable time falls back to the offset, with "erreur" as its text and
                    // trigger channel "000".
                    lum_ligne.dtime = offset;
                    lum_ligne.time = "erreur";
                    lum_ligne.trig = "000";
                }
            }
            //qualificatif attente entre triggers
            pos = posvirg + 1;
            posvirg = ligne.IndexOf(";", pos);
            if (posvirg != -1)
            {
                if (ligne.Substring(pos, posvirg - pos) == "1")
                {
                    lum_ligne.attente = true;
                }
                else
                {
                    lum_ligne.attente = false;
                }
            }

            return lum_ligne;
        }

        /// <summary>
        /// Writes the edited act (row index_num_edit) back to its existing file, overwriting it:
        /// three header lines, then one "comm;bo;trig;time;attente;" line per light row. Nothing
        /// happens when no act is being edited, and the audio file is not touched.
        /// </summary>
        private void SaveNumero()
        {
            if (index_num_edit == -1)
                return;

            try
            {
                // The act file name comes from the num_file cell; this method never creates a new
                // one, which is SaveNewNumero's job.
                string fullpathname = Path.Combine(AppSets.RsFolder, (string)dgv_numero.Rows[index_num_edit].Cells["num_file"].Value!);
                // The lines are gathered first and the file written once they all are.
                StringWriter F = new StringWriter();
                //ecriture du nom du numéro
                F.WriteLine(dgv_numero.Rows[index_num_edit].Cells["name"].Value!.ToString());
                //ecriture du nom du fichier audio
                F.WriteLine(dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value!.ToString());
                //ecriture la durée du numéro
                F.WriteLine(((ulong)BitConverter.DoubleToInt64Bits((double)dgv_numero.Rows[index_num_edit].Cells["duration"].Value!)).ToString());
                // Clearing the current cell ends any edit still in progress, so a value being
                // typed reaches the grid before it is read below.
                if (dgv_lumiere.CurrentCell != null)
                {
                    dgv_lumiere.CurrentCell = null;
                }
                //ecriture des triggers
                int i = 0;
                string txt;
                string bo = "0";
                while (i < dgv_lumiere.Rows.Count)
                {
                    // A row with no comment is given "--" in the grid itself, not only in the
                    // file.
                    if (dgv_lumiere.Rows[i].Cells["lum_comm"].Value == null)
                        dgv_lumiere.Rows[i].Cells["lum_comm"].Value = "--";
                    txt = dgv_lumiere.Rows[i].Cells["lum_comm"].Value!.ToString() + ";";
                    bo = "0";
                    // The casts need the blackout, trigger, time and wait cells filled in every
                    // row, or the save stops at the catch and the act file keeps what it held.
                    if ((bool)dgv_lumiere.Rows[i].Cells["is_bo"].Value!)
                        bo = "1";

                    txt += bo + ";";
                    txt += dgv_lumiere.Rows[i].Cells["lum_trig"].Value!.ToString() + ";";
                    txt += ((ulong)BitConverter.DoubleToInt64Bits((double)dgv_lumiere.Rows[i].Cells["lum_dtime"].Value!)).ToString() + ";";
                    bo = "0";
                    if ((bool)dgv_lumiere.Rows[i].Cells["attente"].Value!)
                        bo = "1";
                    txt += bo + ";";

                    F.WriteLine(txt);
                    i++;
                }

                // The whole file is replaced in one write, so on an exception above the old file
                // stays as it was and the save flag is not cleared.
                File.WriteAllText(fullpathname, F.ToString());
                F.Close();
                AppSets.ClearSaveNum();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the edited act, first creating its act file and a copy of its audio in RsFolder
        /// when the row has no act file yet. Light rows without a time are skipped, and dgv_lumiere
        /// is then reloaded from the written file. The save flag is cleared only when everything
        /// succeeds.
        /// </summary>
        private void SaveNewNumero(bool save_as = false)
        {

            if (index_num_edit == -1)
            {
                return;
            }

            try
            {
                UseWaitCursor = true;
                // Lets the wait cursor appear before the copy and write, which can take a while
                // for a large audio file.
                Application.DoEvents();
                string file = "";
                // An empty num_file marks an act never saved: its file name comes from the act
                // name plus a new stamp, for example "A/B" giving "A_B_" followed by the 14-digit
                // stamp and ".rsnum".
                if (dgv_numero.Rows[index_num_edit].Cells["num_file"].Value!.ToString() == "")
                {
                    string unitag;
                    file = MakeRS2FileName((string)dgv_numero.Rows[index_num_edit].Cells["name"].Value!, "rsnum", out unitag);
                    string fsource = (string)dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value!;
                    // For a save-as the audio cell holds a name inside RsFolder and is made a full
                    // path; otherwise the cell value is used as the copy source unchanged.
                    if (save_as)
                    {
                        fsource = Path.Combine(AppSets.RsFolder, fsource);
                    }

                    // The audio copy takes the act file's base name with the source's extension,
                    // so act and audio share a stamp, for example a .wav source giving "A_B_" plus
                    // the stamp and ".wav".
                    string faudio = Path.GetFileNameWithoutExtension(file) + Path.GetExtension(fsource);
                    // overwrite is false, so an existing file of that name throws, which the catch
                    // reports and leaves the row unchanged.
                    File.Copy(fsource, Path.Combine(AppSets.RsFolder, faudio), false);
                    dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value = faudio;
                    dgv_numero.Rows[index_num_edit].Cells["num_file"].Value = file;
                    dgv_numero.Rows[index_num_edit].Cells["unitag"].Value = GetUnitag(file);
                }
                else
                {
                    file = (string)dgv_numero.Rows[index_num_edit].Cells["num_file"].Value!;
                }

                StringWriter F = new StringWriter();
                //ecriture du nom du numéro
                F.WriteLine(dgv_numero.Rows[index_num_edit].Cells["name"].Value!.ToString());
                //ecriture du nom du fichier audio
                F.WriteLine(dgv_numero.Rows[index_num_edit].Cells["aud_file"].Value!.ToString());
                //ecriture la durée du numéro
                F.WriteLine(((ulong)BitConverter.DoubleToInt64Bits((double)dgv_numero.Rows[index_num_edit].Cells["duration"].Value!)).ToString());
                if (dgv_lumiere.CurrentCell != null)
                {
                    dgv_lumiere.CurrentCell = null;
                }
                //ecriture des triggers
                int i = 0;
                string txt;
                string bo = "0";
                while (i < dgv_lumiere.Rows.Count)
                {
                    // Rows with no time value are left out of the file, and the reload below
                    // removes them from the grid.
                    if (dgv_lumiere.Rows[i].Cells["lum_dtime"].Value != null)
                    {
                        if (dgv_lumiere.Rows[i].Cells["lum_comm"].Value == null)

                            dgv_lumiere.Rows[i].Cells["lum_comm"].Value = "";
                        txt = dgv_lumiere.Rows[i].Cells["lum_comm"].Value!.ToString() + ";";
                        bo = "0";
                        if ((bool)dgv_lumiere.Rows[i].Cells["is_bo"].Value!)
                            bo = "1";

                        txt += bo + ";";
                        txt += dgv_lumiere.Rows[i].Cells["lum_trig"].Value!.ToString() + ";";
                        txt += ((ulong)BitConverter.DoubleToInt64Bits((double)dgv_lumiere.Rows[i].Cells["lum_dtime"].Value!)).ToString() + ";";
                        bo = "0";
                        if ((bool)dgv_lumiere.Rows[i].Cells["attente"].Value!)
                            bo = "1";
                        txt += bo + ";";

                        F.WriteLine(txt);
                    }

                    i++;
                }

                File.WriteAllText(Path.Combine(AppSets.RsFolder, file), F.ToString());
                F.Close();
                // Reloading gives every light row the unitag of the act file, which a newly
                // created act needs since its file name was only just made.
                dgv_lumiere.Rows.Clear();
                ReadLumiere(file);
                UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                UseWaitCursor = false;
                MessageBox.Show(ex.Message);
                return;
            }

            AppSets.ClearSaveNum();
        }

        /// <summary>
        /// Writes the regie file: the display name, then each row's act file name in grid order,
        /// the layout OpenRegie reads. A regie without a file first asks for a name; cancelling
        /// saves nothing. Afterwards the save flag is cleared and the recent list updated.
        /// </summary>
        private void SaveRegie()
        {
            if ((file_regie == null) || (file_regie == ""))
            {
                string newrgiename, newrgiefile;
                string unitag;
                if (!MakeRS2Name("regienew", out newrgiename, out newrgiefile, out unitag, "", ""))
                {
                    return;
                }

                name_regie = newrgiename;
                this.Text = name_regie + " - " + titre_mainform;
                file_regie = newrgiefile;
            }

            // The file is overwritten, so removing an act row and saving drops it from the regie
            // while its act file stays in RsFolder.
            StreamWriter F = new StreamWriter(Path.Combine(AppSets.RsFolder, file_regie));
            F.WriteLine(name_regie);
            foreach (DataGridViewRow row in dgv_numero.Rows)
            {
                F.WriteLine((string)row.Cells["num_file"].Value!);
            }

            F.Close();
            AppSets.ClearSaveRegie();
            SaveRecentRegie();
        }

        /// <summary>
        /// Formats AccuTime's value as yyyyMMddHHmmss, always 14 digits, which GetUnitag relies on;
        /// two calls in the same second give the same tag.
        /// </summary>
        private string MakeUnitag()
        {
            return AccuTime().ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Returns the last 14 characters of the file name without its extension, the stamp
        /// appended by MakeRS2Name or MakeRS2FileName; a shorter name makes Remove throw because
        /// the count goes negative.
        /// </summary>
        private string GetUnitag(string fname)
        {
            string name = Path.GetFileNameWithoutExtension(fname);
            name = name.Remove(0, name.Length - 14);
            return name;
        }

        /// <summary>
        /// Asks the user for a name and builds a matching file name; action picks the prompt, title
        /// and extension, and an unknown action returns false. Returns false when the input is
        /// empty or NameExist answers Cancel, and asks again on Retry. The display name keeps its
        /// full text, while the file name is cut to 32 characters, has invalid characters replaced
        /// by underscores and ends with "_", a fresh stamp and the extension.
        /// </summary>
        private bool MakeRS2Name(string action, out string new_name, out string new_file_name, out string unitag, string old_name = "", string old_file = "")
        {
            new_file_name = "";
            unitag = MakeUnitag();
            new_name = "";
            string prompt = "";
            string title = "";
            string exten = "";
            switch (action)
            {
                case "numnew":
                    {
                        prompt = "Donnez un nom à ce numéro";
                        title = "Nouveau numéro";
                        exten = "rsnum";
                        break;
                    }
                case "numsaveas":
                    {
                        prompt = "Donnez un nom à cette copie numéro";
                        title = "Créer une copie du numéro";
                        exten = "rsnum";
                        break;
                    }
                case "numrename":
                    {
                        prompt = "Nouveau nom pour ce numéro";
                        title = "Renommer numéro";
                        exten = "rsnum";
                        // For renames the old file is made a full path before it goes to
                        // NameExist.
                        old_file = Path.Combine(AppSets.RsFolder, old_file);
                        break;
                    }
                case "regienew":
                    {
                        prompt = "Donnez un nom à cette régie";
                        title = "Nouvelle régie";
                        exten = "rsrgi";
                        break;
                    }
                case "regiesaveas":
                    {
                        prompt = "Donnez un nom à cette copie de la régie";
                        title = "Créer une copie de la régie";
                        exten = "rsrgi";
                        break;
                    }
                case "regierename":
                    {
                        prompt = "Donnez un nouveau nom à cette régie";
                        title = "Renommer la régie";
                        exten = "rsrgi";
                        old_file = Path.Combine(AppSets.RsFolder, old_file);
                        break;
                    }

                default:
                    {
                        return false;
                    }
            }

            while (true)
            {
                // Interaction.InputBox returns an empty string when cancelled, so cancelling and
                // entering only spaces both end here with false.
                new_name = Interaction.InputBox(prompt, title, old_name);
                new_name = new_name.Trim();
                if (new_name == "")
                {
                    return false;
                }

                // Any answer other than Cancel or Retry accepts the name.
                DialogResult exist = NameExist(new_name, exten, old_file);
                if (exist == DialogResult.Cancel)
                    return false;
                if (exist != DialogResult.Retry)
                    break;
            }

            // Truncation comes before replacement, so a 40-character name keeps its first 32
            // characters and then has each invalid character swapped one at a time until none
            // remain.
            new_file_name = new_name;
            if (new_file_name.Length > 32)
            {
                new_file_name = new_file_name.Substring(0, 32);
            }

            int posdeb = 0;
            while (posdeb != -1)
            {
                posdeb = new_file_name.IndexOfAny(Path.GetInvalidFileNameChars());
                if (posdeb != -1)
                {
                    new_file_name = new_file_name.Substring(0, posdeb) + "_" + new_file_name.Substring(posdeb + 1, new_file_name.Length - (posdeb + 1));
                }
            }

            // new_file_name holds only a name, with no folder; callers combine it with RsFolder.
            new_file_name = new_file_name + "_" + unitag + "." + exten;
            return true;
        }

        /// <summary>
        /// Builds a file name the same way as MakeRS2Name but from a given name without asking: cut
        /// to 32 characters, invalid characters replaced by underscores, then "_", a new stamp and
        /// the extension; the stamp also comes back through unitag.
        /// </summary>
        private string MakeRS2FileName(string name, string extension, out string unitag)
        {
            if (name.Length > 32)
            {
                name = name.Substring(0, 32);
            }

            int posdeb = 0;
            while (posdeb != -1)
            {
                posdeb = name.IndexOfAny(Path.GetInvalidFileNameChars());
                if (posdeb != -1)
                {
                    name = name.Substring(0, posdeb) + "_" + name.Substring(posdeb + 1, name.Length - (posdeb + 1));
                }
            }

            unitag = MakeUnitag();
            return name + "_" + unitag + "." + extension;
        }

        /// <summary>
        /// Formats seconds as [h:]mm:ss.fff, with dec (capped at 3) fraction digits kept. 3725.5
        /// gives 3725500 ms, so mil "500", sec 05, min 02 and hours 1, hence "1:02:05.500"; with
        /// dec 1 it is "1:02:05.5" and with dec 0 "1:02:05". Hours appear only when non-zero, so
        /// 2.0 gives "00:02.000".
        /// </summary>
        private static string TimDoubleToString(double tim, int dec = 3)
        {
            if (dec > 3) dec = 3;
            tim *= 1000;
            string stim = "";
            // The cast truncates, so 1.9999 seconds becomes 1999 ms and shows as "00:01.999".
            long ltim = (long)tim;
            string mil = (ltim % 1000).ToString("000");
            if (dec != 0)
            {
                mil = "." + mil.Substring(0, dec);
            }
            else
            {
                mil = "";
            }

            ltim /= 1000;
            string sec = (ltim % 60).ToString("00");
            ltim /= 60;
            string min = (ltim % 60).ToString("00");
            ltim /= 60;
            if (ltim != 0)
            {
                string h = ltim.ToString("0");
                stim = h + ":" + min + ":" + sec + mil;
            }
            else
            {
                stim = min + ":" + sec + mil;
            }

            return stim;
        }

        /// <summary>
        /// Parses a [h:][m:]s[.fraction] string into seconds, accepting a comma as the decimal
        /// mark, and returns false when any part is not a number. "1:02:05.5" gives a fraction of
        /// 5/10, then 1, 1*60+2 = 62 and 62*60+5 = 3725, so 3725.5. An empty string returns true
        /// with 0.
        /// </summary>
        private bool TimStringToDouble(string stim, out double dtim)
        {
            dtim = 0;
            double sec = 0;
            double num = 0;
            stim = stim.Replace(",", ".");
            int pos = stim.IndexOf(".");
            string str;
            if (pos != -1)
            {
                str = stim.Substring(pos + 1, stim.Length - (pos + 1));
                bool ok = double.TryParse(str, out dtim);
                if (!ok)
                {
                    return false;
                }

                // The fraction is divided by 10 raised to its digit count, so ".05" gives 0.05 and
                // ".5" gives 0.5.
                double decimales = Math.Pow(10, str.Length);
                dtim = dtim / decimales;
                stim = stim.Remove(pos);
            }

            // Each colon-separated part multiplies the running total by 60 before adding, so the
            // last part counts as seconds and earlier ones as minutes and hours.
            while (stim.Length != 0)
            {
                pos = stim.IndexOf(":");
                if (pos != -1)
                {
                    str = stim.Substring(0, pos);
                    sec *= 60;
                    if (double.TryParse(str, out num))
                    {
                        sec += num;
                    }
                    else
                    {
                        return false;
                    }

                    stim = stim.Remove(0, pos + 1);
                }
                else
                {
                    sec *= 60;
                    if (double.TryParse(stim, out num))
                    {
                        sec += num;
                    }
                    else
                    {
                        return false;
                    }

                    dtim += sec;
                    stim = "";
                }
            }

            return true;
        }

        /// <summary>
        /// Asks whether to save the regie when lab_warn_regie shows it has unsaved changes, saving
        /// on Yes. Returns true when there were changes, whichever answer was given, and false when
        /// there were none.
        /// </summary>
        private bool CheckRegieSave()
        {
            if (lab_warn_regie.Visible)
            {
                DialogResult r = MessageBox.Show(this, "Régie : " + name_regie + Environment.NewLine + "Enregistrer les modifications ?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None);
                if (r == DialogResult.Yes)
                    SaveRegie();
                return true;
            }

            return false;
        }

        private bool CheckNumSave()
        {
            if (lab_warn_num.Visible && index_num_edit != -1)
            {
                // Cells[0] is the name column, the first value ReadNumero puts in a row.
                DialogResult r = MessageBox.Show(this, dgv_numero.Rows[index_num_edit].Cells[0].Value!.ToString() + Environment.NewLine + "Enregistrer les modifications ?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None);
                if (r == DialogResult.Yes)
                {
                    SaveNumero();
                }

                // The act's save flag is cleared on both answers, so a No drops the pending
                // changes from further checks.
                AppSets.ClearSaveNum();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the UI between edit mode and show mode according to AppSets.ModeEnCours. Edit
        /// mode enables file and act menus, makes the light grid editable, selects the first act
        /// and loads its lights. Show mode disables those menus, makes the light grid read-only and
        /// starts the regie from act 0 through InitRegie. For any other mode only the two menu
        /// checks are updated, and both end unchecked.
        /// </summary>
        private void SetMode()
        {
            if (AppSets.ModeEnCours == Constants.mode_edit)
            {
                //Menu
                dgv_numero.ContextMenuStrip = cMStrip1;
                btn_Insert_Lum.Visible = true;
                btn_Manuel_Lum.Visible = false;
                btn_Auto_Lum.Visible = false;
                btn_Retarde_Lum.Visible = true;
                btn_Premier_Lum.Visible = false;
                MenuMainNumero.Enabled = true;
                MenuFichierRegieNew.Enabled = true;
                MenuFichierRegieSave.Enabled = true;
                MenuFichierRegieSaveAs.Enabled = true;
                MenuFichierRegieRenommer.Enabled = true;
                MenuReglageDossierTravail.Enabled = true;
                debugModeMenu.Enabled = true;
                maintenanceMainMenuItem.Enabled = true;
                MenuFichierFermerRegie.Enabled = true;
                MenuAideInstallDriver.Enabled = true;
                lab_mode.Text = "Edition";
                lab_mode.BackColor = Color.Orange;
                lab_mode.ForeColor = Color.Black;
                dgv_lumiere.ReadOnly = false;
                // Passing -1 removes the highlight of the act being played.
                PaintCellNumeroEnCours(-1);
                // With at least one act, row 0 is selected and its light lines loaded directly,
                // since the grid is cleared and refilled here rather than through selection.
                if (dgv_numero.Rows.Count != 0)
                {
                    dgv_numero.CurrentCell = null;
                    dgv_numero.Rows[0].Cells["name"].Selected = true;
                    dgv_lumiere.Rows.Clear();
                    ReadLumiere(dgv_numero.Rows[0].Cells["num_file"].Value!.ToString()!);
                }

                // Resetting duree_finished and the act save flag leaves edit mode starting with no
                // played time and no pending changes.
                duree_finished = 0;
                AppSets.ClearSaveNum();
            }
            else if (AppSets.ModeEnCours == Constants.mode_show)
            {
                //Menu
                dgv_numero.ContextMenuStrip = cMStrip3;
                btn_Insert_Lum.Visible = false;
                btn_Manuel_Lum.Visible = true;
                btn_Auto_Lum.Visible = true;
                btn_Retarde_Lum.Visible = true;
                btn_Premier_Lum.Visible = true;
                MenuMainNumero.Enabled = false;
                MenuFichierRegieNew.Enabled = false;
                MenuFichierRegieSave.Enabled = false;
                MenuFichierRegieSaveAs.Enabled = false;
                MenuFichierRegieRenommer.Enabled = false;
                MenuReglageDossierTravail.Enabled = false;
                debugModeMenu.Enabled = false;
                maintenanceMainMenuItem.Enabled = false;
                MenuFichierFermerRegie.Enabled = false;
                MenuAideInstallDriver.Enabled = false;
                lab_mode.Text = "Spectacle";
                lab_mode.BackColor = Color.Blue;
                lab_mode.ForeColor = Color.White;
                dgv_lumiere.ReadOnly = true;

                // Show mode always starts from the first act.
                index_start_numero = 0;
                InitRegie(index_start_numero);
            }

            MenuModeEdition.Checked = AppSets.ModeEnCours == Constants.mode_edit;
            MenuModeSpectacle.Checked = AppSets.ModeEnCours == Constants.mode_show;
        }

        /// <summary>
        /// Recomputes duree_regie as the sum of every act's duration cell, for example 90.0 and
        /// 120.5 giving 210.5; each cell must hold a double or the cast throws, and an empty grid
        /// gives 0.
        /// </summary>
        private void CalcDureeRegie()
        {
            duree_regie = 0;
            for (int i = 0; i < dgv_numero.Rows.Count; i++)
            {
                duree_regie += (double)dgv_numero.Rows[i].Cells["duration"].Value!;
            }
        }
    }
}

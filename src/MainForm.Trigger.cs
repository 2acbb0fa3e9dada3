/*
 * Sends a light trigger for a grid row to the USB interface and highlights that row, advances
 * playback when the next-track timer fires, and releases designer components. In auto mode
 * Trig_Lumiere sends the row's trigger with the pulse time, logs timing, and retries when the echo
 * is missing or wrong. tmr_PlayNext_Tick either plays the next track or pauses for the operator,
 * then recomputes elapsed duration.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Regie_Synchro2
{
    public partial class MainForm : Form
    {
        private void Trig_Lumiere(int index)
        {

            // Returns without sending or highlighting on no selection (-1), an out-of-range row,
            // or an empty trigger cell.
            if (index == -1) return;
            if (index >= dgv_lumiere.Rows.Count) return;
            if (dgv_lumiere.Rows[index].Cells["lum_trig"].Value == null) return;
            // If ModeLum is neither auto nor manual, the highlight stays the default empty Color.
            Color color = new Color();

            if (AppSets.ModeLum == Constants.lum_auto)
            {
                color = color_encours;
            }
            else if (AppSets.ModeLum == Constants.lum_manuel)
            {
                color = Color.LightGray;
            }

            if (AppSets.ModeLum == Constants.lum_auto)
            {


                // Allows up to five sends; each empty or mismatched reply costs one attempt and
                // counts an error.
                int compteur_passage = 5;
                string iread = "";
                AppSets.NombreTrigs += 1;
                while (compteur_passage > 0)
                {
                    DateTime current_time = DateTime.Now;
                    AppSets.WriteLog(AccuTime().ToString("HH:mm:ss.fff") + " Tag=" + dgv_lumiere.Rows[index].Cells["lum_time"].Value.ToString() + " Pos=" + TimDoubleToString(MainForm.player.controls.currentPosition, 3) + " Trig=" + dgv_lumiere.Rows[index].Cells["lum_trig"].Value.ToString() + " Pulse=" + AppSets.PulseTime.ToString());
                    // Trigger 12 with pulse 100 sends "D12,100;".
                    iread = Interface_Usb.TalkInterface("D" + dgv_lumiere.Rows[index].Cells["lum_trig"].Value.ToString() + "," + AppSets.PulseTime.ToString() + ";", true, true);
                    // With firmware_mode 0 the reply is not checked and one send ends the loop.
                    if (Interface_Usb.interface_infos.firmware_mode != 0)
                    {
                        if (iread != "")
                        {
                            AppSets.WriteLog(AccuTime().ToString("HH:mm:ss.fff") + " Réponse interface " + iread + " en " + (DateTime.Now - current_time).TotalMilliseconds.ToString("0.000") + " ms ");
                            // A mismatch waits pulse plus 50 ms before retrying, e.g. 150 ms for
                            // pulse 100.
                            if (iread != dgv_lumiere.Rows[index].Cells["lum_trig"].Value.ToString())
                            {
                                AppSets.WriteLog("******* ERREUR VALEUR RENVOYEE *******");
                                // on attend un peu
                                Thread.Sleep(AppSets.PulseTime + 50);
                            }
                            else
                            {
                                break;

                            }
                        }
                        // After the fifth failed attempt the loop ends with no success.
                        compteur_passage--;
                        AppSets.WriteLog(AccuTime().ToString("HH:mm:ss.fff") + " Réponse interface FAILED");
                        AppSets.NombreErreurs += 1;
                    }
                    else
                    {
                        break;
                    }
                }

            }

            // Clears every row first so only the triggered row stays colored.
            for (int i = 0; i < dgv_lumiere.Rows.Count; i++)
            {
                dgv_lumiere.Rows[i].Cells["lum_trig"].Style.BackColor = Color.Empty;

            }

            dgv_lumiere.Rows[index].Cells["lum_trig"].Style.BackColor = color;

        }

        private void tmr_PlayNext_Tick(object sender, EventArgs e)
        {
            // Disabled first so one arming gives one tick.
            tmr_PlayNext.Enabled = false;

            // Without chaining, status 2 and the blink timer mark that the next track waits for
            // the operator.
            if (chkEnchaine.Checked == false)
            {
                player_spec_status = 2;
                b_waiting_next = true;
                this.tmr_Cligno_Enchaine.Enabled = true;
            }
            else
            {
                player.controls.play();
            }
            duree_finished = 0;
            // Sums durations of rows before index_numero, e.g. 120 and 90 give 210 at index 2.
            for (int idx = 0; idx < index_numero; idx++)
            {
                duree_finished = duree_finished + (double)dgv_numero.Rows[idx].Cells["duration"].Value;
            }

            PaintCellNumeroEnCours(index_numero);
            wait_for_player_stop = false;
        }

        /// <summary>
        /// Components are disposed only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

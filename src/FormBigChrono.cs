/*
 * Shows two of the main form's counter texts in large labels, copying them every 200 ms. On
 * creation it takes its bounds and colors from MainForm.forms_rem, or else opens at the point it
 * is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Regie_Synchro2
{
  // Shows the running act's position and remaining time in large type, beside the main window.
  public partial class FormBigChrono : Form
  {
    public FormBigChrono(int right, int top)
    {
      InitializeComponent();
      Forms_Rem rem = MainForm.forms_rem;
      // Width and height above zero mean saved bounds exist; otherwise the designer size stays and
      // only the location moves.
      if (rem.chrono_width > 0 && rem.chrono_height > 0)
      {
        Bounds = new Rectangle(rem.chrono_left, rem.chrono_top, rem.chrono_width, rem.chrono_height);
      }
      else
      {
        Location = new Point(right, top);
      }
      // Zero means no saved color, so the designer's black and lime remain.
      if (rem.chrono_back_color != 0) BackColor = Color.FromArgb(rem.chrono_back_color);
      if (rem.chrono_text_color != 0) ForeColor = Color.FromArgb(rem.chrono_text_color);
    }

    private void tmr_Chrono_Tick(object sender, EventArgs e)
    {
      // The null-conditional leaves the label blank while that counter cell is null.
      lab_position.Text = MainForm.tx_cpt[1, 1]?.Text;
      lab_restant.Text = MainForm.tx_cpt[1, 2]?.Text;
    }
  }
}

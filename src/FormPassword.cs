/*
 * Shows a prompt and asks for one line of text, masked or not, then returns it through the public
 * password field.
 */
using System;
using System.Windows.Forms;

namespace Regie_Synchro2
{
  public partial class FormPassword : Form
  {
    public string password = "";

    public FormPassword(string prompt, bool use_pw_char)
    {
      InitializeComponent();
      lab_prompt.Text = prompt;
      tx_password.UseSystemPasswordChar = use_pw_char;
    }

    private void btn_OK_Click(object sender, EventArgs e)
    {
      // Set only on OK; after Cancel, password stays "".
      password = tx_password.Text;
    }
  }
}

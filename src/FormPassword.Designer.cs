namespace Regie_Synchro2
{
  partial class FormPassword
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lab_prompt = new System.Windows.Forms.Label();
      this.tx_password = new System.Windows.Forms.TextBox();
      this.btn_OK = new System.Windows.Forms.Button();
      this.btn_Cancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lab_prompt
      // 
      this.lab_prompt.Location = new System.Drawing.Point(12, 9);
      this.lab_prompt.Name = "lab_prompt";
      this.lab_prompt.Size = new System.Drawing.Size(410, 60);
      this.lab_prompt.TabIndex = 0;
      // 
      // tx_password
      // 
      this.tx_password.Location = new System.Drawing.Point(12, 75);
      this.tx_password.Name = "tx_password";
      this.tx_password.Size = new System.Drawing.Size(410, 20);
      this.tx_password.TabIndex = 1;
      // 
      // btn_OK
      // 
      this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btn_OK.Location = new System.Drawing.Point(266, 105);
      this.btn_OK.Name = "btn_OK";
      this.btn_OK.Size = new System.Drawing.Size(75, 23);
      this.btn_OK.TabIndex = 2;
      this.btn_OK.Text = "OK";
      this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
      // 
      // btn_Cancel
      // 
      this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btn_Cancel.Location = new System.Drawing.Point(347, 105);
      this.btn_Cancel.Name = "btn_Cancel";
      this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
      this.btn_Cancel.TabIndex = 3;
      this.btn_Cancel.Text = "Annuler";
      // 
      // FormPassword
      // 
      this.AcceptButton = this.btn_OK;
      this.CancelButton = this.btn_Cancel;
      this.ClientSize = new System.Drawing.Size(434, 140);
      this.Controls.Add(this.lab_prompt);
      this.Controls.Add(this.tx_password);
      this.Controls.Add(this.btn_OK);
      this.Controls.Add(this.btn_Cancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormPassword";
      this.ShowInTaskbar = false;
      this.Text = "Mot de passe";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label lab_prompt;
    private System.Windows.Forms.TextBox tx_password;
    private System.Windows.Forms.Button btn_OK;
    private System.Windows.Forms.Button btn_Cancel;
  }
}

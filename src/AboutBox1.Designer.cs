namespace Regie_Synchro2
{
  partial class AboutBox1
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
      this.lab_title = new System.Windows.Forms.Label();
      this.lab_version = new System.Windows.Forms.Label();
      this.lab_copyright = new System.Windows.Forms.Label();
      this.lab_description = new System.Windows.Forms.Label();
      this.btn_OK = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lab_title
      // 
      this.lab_title.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
      this.lab_title.Location = new System.Drawing.Point(12, 12);
      this.lab_title.Name = "lab_title";
      this.lab_title.Size = new System.Drawing.Size(400, 28);
      this.lab_title.TabIndex = 0;
      // 
      // lab_version
      // 
      this.lab_version.Location = new System.Drawing.Point(12, 48);
      this.lab_version.Name = "lab_version";
      this.lab_version.Size = new System.Drawing.Size(400, 20);
      this.lab_version.TabIndex = 1;
      // 
      // lab_copyright
      // 
      this.lab_copyright.Location = new System.Drawing.Point(12, 72);
      this.lab_copyright.Name = "lab_copyright";
      this.lab_copyright.Size = new System.Drawing.Size(400, 20);
      this.lab_copyright.TabIndex = 2;
      // 
      // lab_description
      // 
      this.lab_description.Location = new System.Drawing.Point(12, 100);
      this.lab_description.Name = "lab_description";
      this.lab_description.Size = new System.Drawing.Size(400, 60);
      this.lab_description.TabIndex = 3;
      // 
      // btn_OK
      // 
      this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btn_OK.Location = new System.Drawing.Point(337, 170);
      this.btn_OK.Name = "btn_OK";
      this.btn_OK.Size = new System.Drawing.Size(75, 23);
      this.btn_OK.TabIndex = 4;
      this.btn_OK.Text = "OK";
      // 
      // AboutBox1
      // 
      this.AcceptButton = this.btn_OK;
      this.CancelButton = this.btn_OK;
      this.ClientSize = new System.Drawing.Size(424, 205);
      this.Controls.Add(this.lab_title);
      this.Controls.Add(this.lab_version);
      this.Controls.Add(this.lab_copyright);
      this.Controls.Add(this.lab_description);
      this.Controls.Add(this.btn_OK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AboutBox1";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label lab_title;
    private System.Windows.Forms.Label lab_version;
    private System.Windows.Forms.Label lab_copyright;
    private System.Windows.Forms.Label lab_description;
    private System.Windows.Forms.Button btn_OK;
  }
}

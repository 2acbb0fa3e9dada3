namespace Regie_Synchro2
{
  partial class FormBigChrono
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
      this.components = new System.ComponentModel.Container();
      this.lab_position = new System.Windows.Forms.Label();
      this.lab_restant = new System.Windows.Forms.Label();
      this.tmr_Chrono = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // lab_position
      // 
      this.lab_position.Dock = System.Windows.Forms.DockStyle.Top;
      this.lab_position.Font = new System.Drawing.Font("Microsoft Sans Serif", 32F, System.Drawing.FontStyle.Bold);
      this.lab_position.Name = "lab_position";
      this.lab_position.Size = new System.Drawing.Size(320, 70);
      this.lab_position.TabIndex = 0;
      this.lab_position.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lab_restant
      // 
      this.lab_restant.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lab_restant.Font = new System.Drawing.Font("Microsoft Sans Serif", 32F, System.Drawing.FontStyle.Bold);
      this.lab_restant.Name = "lab_restant";
      this.lab_restant.TabIndex = 1;
      this.lab_restant.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // tmr_Chrono
      // 
      this.tmr_Chrono.Enabled = true;
      this.tmr_Chrono.Interval = 200;
      this.tmr_Chrono.Tick += new System.EventHandler(this.tmr_Chrono_Tick);
      // 
      // FormBigChrono
      // 
      this.BackColor = System.Drawing.Color.Black;
      this.ClientSize = new System.Drawing.Size(320, 140);
      this.Controls.Add(this.lab_restant);
      this.Controls.Add(this.lab_position);
      this.ForeColor = System.Drawing.Color.Lime;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Name = "FormBigChrono";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Chrono";
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label lab_position;
    private System.Windows.Forms.Label lab_restant;
    private System.Windows.Forms.Timer tmr_Chrono;
  }
}

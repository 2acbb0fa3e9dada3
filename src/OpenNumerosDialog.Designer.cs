namespace Regie_Synchro2
{
  partial class OpenNumerosDialog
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
      this.lst_fichiers = new System.Windows.Forms.ListBox();
      this.btn_Supprimer = new System.Windows.Forms.Button();
      this.btn_Fermer = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lst_fichiers
      // 
      this.lst_fichiers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lst_fichiers.IntegralHeight = false;
      this.lst_fichiers.Location = new System.Drawing.Point(12, 12);
      this.lst_fichiers.Name = "lst_fichiers";
      this.lst_fichiers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.lst_fichiers.Size = new System.Drawing.Size(360, 300);
      this.lst_fichiers.TabIndex = 0;
      // 
      // btn_Supprimer
      // 
      this.btn_Supprimer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btn_Supprimer.Location = new System.Drawing.Point(216, 322);
      this.btn_Supprimer.Name = "btn_Supprimer";
      this.btn_Supprimer.Size = new System.Drawing.Size(75, 23);
      this.btn_Supprimer.TabIndex = 1;
      this.btn_Supprimer.Text = "Supprimer";
      this.btn_Supprimer.Click += new System.EventHandler(this.btn_Supprimer_Click);
      // 
      // btn_Fermer
      // 
      this.btn_Fermer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btn_Fermer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btn_Fermer.Location = new System.Drawing.Point(297, 322);
      this.btn_Fermer.Name = "btn_Fermer";
      this.btn_Fermer.Size = new System.Drawing.Size(75, 23);
      this.btn_Fermer.TabIndex = 2;
      this.btn_Fermer.Text = "Fermer";
      // 
      // OpenNumerosDialog
      // 
      this.CancelButton = this.btn_Fermer;
      this.ClientSize = new System.Drawing.Size(384, 357);
      this.Controls.Add(this.lst_fichiers);
      this.Controls.Add(this.btn_Supprimer);
      this.Controls.Add(this.btn_Fermer);
      this.MinimizeBox = false;
      this.Name = "OpenNumerosDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Load += new System.EventHandler(this.OpenNumerosDialog_Load);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ListBox lst_fichiers;
    private System.Windows.Forms.Button btn_Supprimer;
    private System.Windows.Forms.Button btn_Fermer;
  }
}

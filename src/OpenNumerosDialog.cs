using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Regie_Synchro2
{
  // Maintenance of the working folder: lists the act files (cle = 2) or the show files (cle = 3)
  // by their name and deletes the selected ones. cle is 33 on return when a show file was deleted.
  public partial class OpenNumerosDialog : Form
  {
    public int cle = 2;
    private readonly List<string> fichiers = new List<string>();

    public OpenNumerosDialog()
    {
      InitializeComponent();
    }

    private void OpenNumerosDialog_Load(object sender, EventArgs e)
    {
      ListerFichiers();
    }

    private void ListerFichiers()
    {
      fichiers.Clear();
      lst_fichiers.Items.Clear();
      foreach (string file in Directory.GetFiles(MainForm.AppSets.RsFolder, cle == 2 ? "*.rsnum" : "*.rsrgi"))
      {
        using (StreamReader sr = new StreamReader(file))
        {
          // première ligne du fichier contient le nom
          lst_fichiers.Items.Add(sr.ReadLine() ?? Path.GetFileName(file));
        }
        fichiers.Add(file);
      }
    }

    private void btn_Supprimer_Click(object sender, EventArgs e)
    {
      if (lst_fichiers.SelectedIndices.Count == 0) return;
      DialogResult dr = MessageBox.Show(this, "Supprimer définitivement les " + lst_fichiers.SelectedIndices.Count.ToString() + " fichier(s) sélectionné(s) ?",
          Text, MessageBoxButtons.OKCancel);
      if (dr == DialogResult.OK) SupprimerSelection();
    }

    private void SupprimerSelection()
    {
      foreach (int index in lst_fichiers.SelectedIndices)
      {
        string file = fichiers[index];
        if (cle == 2)
        {
          // un numéro est supprimé avec son fichier audio (deuxième ligne)
          string[] lignes = File.ReadAllLines(file);
          if (lignes.Length > 1 && lignes[1] != "") File.Delete(Path.Combine(MainForm.AppSets.RsFolder, lignes[1]));
        }
        else
        {
          cle = 33;
        }
        File.Delete(file);
      }
      ListerFichiers();
    }
  }
}

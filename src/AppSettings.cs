/*
 * Holds the application's shared settings and state flags, finds the working folder and buffers
 * the log. GetRSFolder reads the folder from a current-user registry value and falls back to
 * dialogs and SetRSFolder, which stores a chosen folder back into that same value. WriteLog
 * collects text in memory. FlushLog appends it to download\log.txt under the working folder, and
 * StartNewLog archives and empties that file, so the working folder must be set first. The other
 * properties are counters and flags holding the integer codes from Constants, set through the
 * small Request, Clear and SetMode methods.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Regie_Synchro2
{
  public class AppSettings
  {
    public string RsFolder { get; set; } = string.Empty;
    public int PulseTime { get; set; } = 100; //temps en ms du pulse à sortir
    public double TimeOutRetard { get; set; } = 5; //temps en secondes du timeout du retard
    /// <summary>
    /// Starts in show mode. SetModeAsSpectacle and SetModeAsEdit switch between the two Constants
    /// mode codes.
    /// </summary>
    public int ModeEnCours { get; set; } = Constants.mode_show;
    public int UpdateStatus { get; set; } = Constants.update_state_idle;//un flag qui disent demmandée/telechargée/finie
    public string TxInfo { get; set; } = string.Empty;
    public string UpdateFileName { get; set; } = string.Empty;

    public int SaveNumState { get; set; } = Constants.save_state_idle;//un flag qui disent init
    public int SaveRegieState { get; set; } = Constants.save_state_idle;
    public int NombreTrigs { get; set; } = 0;
    public int NombreErreurs { get; set; } = 0;
    public string LogString { get; set; } = string.Empty;
    public bool AutoSave { get; set; } = true;

    public int ModeLum { get; set; } = Constants.lum_auto;
    public int LumRetard { get; set; } = Constants.lum_retard_off;
    public double TimeStartRetard { get; set; } = 0;
    public string UpdateBaseUrl { get; set; } = "https://updates.example/download/rs2/";
    public string AddressListBaseUrl { get; set; } = "https://regie-synchro.example/download/rs2/";

    public AppSettings() { }

    public void GetRSFolder()
    {
      // CreateSubKey opens the key, creating it on first run, so GetValue returns the empty-string
      // default instead of failing when nothing is stored yet.
      RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
      RsFolder = (string)rk.GetValue("rs_folder", "");
      rk.Close();
      // An empty value means no folder was ever chosen. A stored value is instead checked for
      // existence in the else branch.
      if (RsFolder == "")
      {
        DialogResult dr = MessageBox.Show(
              "Création du dossier de travail." + Environment.NewLine +
              "L'emplacement par défaut sera C:\\RegieSynchro2" + Environment.NewLine +
              "Choisissez Oui pour accepter, Non pour choisir un autre emplacement.",
              "Premier démarrage", MessageBoxButtons.YesNo
              );
        if (dr == DialogResult.Yes)
        {
          RsFolder = "C:\\RegieSynchro2";
          Directory.CreateDirectory(RsFolder);
          rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
          rk.SetValue("rs_folder", RsFolder);
          rk.Close();
        }
        else
        {
          // If the picker is cancelled, RsFolder stays empty and the application is asked to exit.
          SetRSFolder();
          if (RsFolder == "") Application.Exit();
        }
      }
      else
      {
        if (!Directory.Exists(RsFolder))
        {
          DialogResult dr = MessageBox.Show(
                "Le dossier de travail " + RsFolder + " est introuvable." + Environment.NewLine +
                "Plusieurs raisons peuvent être en cause :" + Environment.NewLine +
                " - Il s'agit d'un emplacement réseau actuellement indisponible (câble, WiFi..." + Environment.NewLine +
                " - Il a été déplacé ou effacé" + Environment.NewLine +
                "Solutions :" + Environment.NewLine +
                "1. Rétablissez le dossier et/ou le réseau et choisissez Recommencer." + Environment.NewLine +
                "2. Choisissez Ignorer pour définir le nouvel emplacement (vide si l'ancien a été effacé)." + Environment.NewLine +
                "3. Choissez Abandonner pour fermer l'application",
                "Dossier introuvable.", MessageBoxButtons.AbortRetryIgnore
                );
          switch (dr)
          {
            case DialogResult.Abort:
              Application.Exit();
              break;
            case DialogResult.Ignore:
              SetRSFolder();
              if (RsFolder == "") Application.Exit();
              break;
            case DialogResult.Retry:
              // Retry calls this method again, which re-reads the registry and re-checks the
              // folder, so the dialog repeats until the folder is back or another choice is made.
              GetRSFolder();
              break;
          }
        }
      }
    }

    public void SetRSFolder()
    {
      FolderBrowserDialog fbd = new FolderBrowserDialog();
      RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
      string tmp = (string)rk.GetValue("rs_folder", "");
      rk.Close();
      // The dialog opens on the stored folder when it still exists, otherwise on a relative path.
      if (Directory.Exists(tmp))
      {
        fbd.SelectedPath = tmp;
      }
      else
      {
        fbd.SelectedPath = "RegieSynchro2";
      }
      DialogResult dr = fbd.ShowDialog();
      // The registry value, the folder and RsFolder are updated only on OK. Cancel leaves RsFolder
      // as it was, which callers test for emptiness.
      if (dr == DialogResult.OK)
      {
        tmp = fbd.SelectedPath;
        rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Welritra\\RS2");
        rk.SetValue("rs_folder", tmp);
        rk.Close();
        if (!Directory.Exists(tmp))
        {
          Directory.CreateDirectory(tmp);
        }
        RsFolder = tmp;
      }
      fbd.Dispose();
    }

    public void WriteLog(string texte)
    {
      try
      {
        // Text only goes to the in-memory buffer; nothing reaches disk until FlushLog.
        LogString += (texte + Environment.NewLine);
      }
      catch { }
    }
    public void FlushLog()
    {
      try
      {
        // A summary line with the current trigger and error counters is added to the buffer before
        // it is written.
        WriteLog(MainForm.AccuTime().ToString("HH:mm:ss") + " flush. n.trig = " + MainForm.AppSets.NombreTrigs.ToString() + " n.erreur = " + MainForm.AppSets.NombreErreurs.ToString());
        string file_log = Path.Combine(MainForm.AppSets.RsFolder, "download", "log.txt");
        // The file is opened in append mode, so each flush adds to it. LogString is cleared only
        // after the write succeeds, so a failed write keeps the text for the next flush.
        StreamWriter sw = new StreamWriter(file_log, true, System.Text.Encoding.UTF8);
        sw.WriteLine(LogString);
        sw.Close();
        LogString = "";
      }
      catch { }
    }
    public void StartNewLog()
    {
      if (!Directory.Exists(Path.Combine(MainForm.AppSets.RsFolder, "download")))
      {
        Directory.CreateDirectory(Path.Combine(MainForm.AppSets.RsFolder, "download"));
      }
      string file_log = Path.Combine(MainForm.AppSets.RsFolder, "download", "log.txt");

      if (File.Exists(file_log))
      {
        // Before the live file is emptied, the previous log is kept as a copy named log plus the
        // current date and time in this pattern. An existing copy with the same name is
        // overwritten.
        string s_date = DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss");
        string full_path = Path.GetFileNameWithoutExtension(file_log) + s_date + ".txt";
        File.Copy(file_log, Path.Combine(MainForm.AppSets.RsFolder, "download", full_path), true);
      }
      // Opening with append set to false truncates log.txt, leaving an empty file for FlushLog to
      // append to.
      StreamWriter sw = new StreamWriter(file_log, false, System.Text.Encoding.UTF8);
      sw.Close();
    }
    public void SetModeAsSpectacle()
    {
      ModeEnCours = Constants.mode_show;
    }
    public void SetModeAsEdit()
    {
      ModeEnCours = Constants.mode_edit;
    }
    public void TxInfoAdd(string tx_add)
    {
      TxInfo += tx_add;
    }
    public void RequestSaveNum()
    {
      // Save flags move from requested to done through these methods. The pending code is not set
      // in this class.
      SaveNumState = Constants.save_state_requested;
    }
    public void ClearSaveNum()
    {
      SaveNumState = Constants.save_state_done;
    }
    public void RequestSaveRegie()
    {
      SaveRegieState = Constants.save_state_requested;
    }
    public void ClearSaveRegie()
    {
      SaveRegieState = Constants.save_state_done;
    }

  }
}

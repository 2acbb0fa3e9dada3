/*
 * Starts the Windows Forms application and provides the serial link to a USB trigger interface,
 * plus update and driver helpers. SerialInterface scans every serial port on a background task
 * until a device answers the handshake. A 100 ms timer then sends a keep-alive after about a
 * second without traffic and starts a new scan when the device stops answering. Every exchange
 * goes through TalkInterface, which writes a CR-terminated command and reads a reply up to its
 * line feed. Utils downloads a build listed for this machine's name and disk serial, and checks
 * for or runs a serial driver installer, reporting through the shared MainForm.AppSets.
 */
using GuerrillaNtp;
using Regie_Synchro2.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Regie_Synchro2
{
  internal static class Program
  {
    /// <summary>
    /// Windows Forms and its dialogs need a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    static void Main()
    {
      ApplicationConfiguration.Initialize();
      Application.Run(new MainForm());
    }
  }

  /// <summary>
  /// Owns one SerialPort and records in interface_infos whether a device is connected, its port,
  /// its serial reply and which firmware protocol it speaks.
  /// </summary>
  internal class SerialInterface
  {   
    //types
    internal struct InterfaceUsbInfos
    {
      public int status;
      public string port_name;
      public string port_sn;
      /// <summary>
      /// Set to 1 when the serial reply starts with S, otherwise 0. It selects the keep-alive
      /// command and whether a break precedes commands sent with with_break.
      /// </summary>
      public int firmware_mode;
    }

    public struct PortsFound
    {
      public string port_name;
      public int n_tried;
    }

    //stati
    public InterfaceUsbInfos interface_infos;
    public const int status_notfound = 0;
    public const int status_found = 1;
    public const int status_displayed = 2;

    //variables
    private SerialPort serial = new SerialPort();
    /// <summary>
    /// Ticks every 100 ms, but only acts once sw_interface shows 950 ms without an exchange.
    /// </summary>
    private System.Windows.Forms.Timer tmrInterface = new System.Windows.Forms.Timer();
    private Stopwatch sw = new Stopwatch();
    /// <summary>
    /// Restarted after every TalkInterface call and every keep-alive, so it measures the time since
    /// the last exchange.
    /// </summary>
    private Stopwatch sw_interface = new Stopwatch();

    //méthodes
    public void InitializeSerial()
    {
      interface_infos.status = status_notfound;
      interface_infos.port_name = "";
      interface_infos.port_sn = "";

      //timer keep alive
      tmrInterface.Tick += TmrInterface_Tick;
      tmrInterface.Interval = 100;
      // ScanInterface is started without being awaited. It stops the timer, searches in the
      // background and starts the timer again when a device is found.
      ScanInterface();
      sw.Restart();
      sw_interface.Restart();
    }

    private void TmrInterface_Tick(object sender, EventArgs e)
    {
      // Any exchange within the last 950 ms counts as proof of life. For example, with a command
      // sent 400 ms ago the tick returns at once.
      if (sw_interface.ElapsedMilliseconds < 950)
      {
        return;
      }
      // Up to 5 attempts, 100 ms apart. One good reply restores status_found and ends the loop,
      // while 5 failures leave status_notfound.
      int n_tries = 5;
      string str = "";
      if (interface_infos.status != status_notfound)
      {
        while (n_tries > 0)
        {
          if (interface_infos.firmware_mode == 1)
          {
            // Mode 1 firmware gets the D command with a break and must answer 000. An empty reply
            // is logged as <vide>.
            str = TalkInterface("D000,000;", true, true);
            if (str != "000")
            {
              interface_infos.status = status_notfound;
              if (str == "") str = "<vide>";
              MainForm.AppSets.WriteLog(MainForm.AccuTime().ToString("HH:mm:ss.fff") + " Erreur keep_alive '000' a répondu " + str);
              n_tries--;
              Thread.Sleep(100);
              continue;
            }
            interface_infos.status = status_found;
           break;
         }
          else
          {
            // Mode 0 firmware gets K without a break and must answer OK.
            if (TalkInterface("K", false, true) != "OK")
            {
              interface_infos.status = status_notfound;
              MainForm.AppSets.WriteLog(MainForm.AccuTime().ToString("HH:mm:ss.fff") + " Erreur de réponse au keep_alive 'K'");
              n_tries--;
              Thread.Sleep(100);
              continue;
            }
            interface_infos.status = status_found;
            break;
          }
        }
      }
      sw_interface.Restart();

      // After a lost link the timer is disabled and a rescan starts. That rescan restarts the
      // timer once a device is found again.
      if (interface_infos.status == status_notfound)
      {
        tmrInterface.Enabled = false;
        ScanInterface();
      }
    }

    /// <summary>
    /// Sends one command and, if asked, waits for its reply. It returns the reply without CR and
    /// LF, or an empty string when the port is closed, nothing arrives within 100 ms or an error
    /// occurs. Any exception marks the interface as not found.
    /// </summary>
    public string TalkInterface(string str, bool with_break, bool wait_for_reply)
    {
      string str_reply = "";
      if (serial.IsOpen == true)
      {
        try
        {
          byte[] bs;
          byte[] bd;

          // Bytes left from earlier traffic are read and dropped so they cannot be taken for this
          // command's reply.
          if (serial.BytesToRead > 0)
          {
            bd = new byte[serial.BytesToRead];
            serial.Read(bd, 0, serial.BytesToRead);
          }

          while (serial.BytesToWrite > 0)
          { }
          //ajout du <CR>
          bs = Encoding.ASCII.GetBytes(str + " ");
          bs[bs.Length - 1] = 13;

          // Mode 1 devices get a break condition, held by a short busy-wait, before the command.
          // Mode 0 devices never get one.
          if ((with_break == true)&&(interface_infos.firmware_mode != 0))
          {
            serial.BreakState = true;
            DateTime dt1 = DateTime.Now;
            while ((DateTime.Now - dt1).TotalMilliseconds < 0.17)
            { }
            serial.BreakState = false;
          }
          serial.Write(bs, 0, bs.Length);

          if (wait_for_reply == true)
          {
            byte[] bd2 = new byte[64];
            Stopwatch sw = Stopwatch.StartNew();
            int cnt = 0;
            int ofs = 0;
            int a = 0;
            try
            {
              while (true)
              {
                // The 100 ms limit counts from the write. A timeout leaves str_reply empty.
                if (sw.ElapsedMilliseconds > 100)
                { //serial port forgot to answer - no ack received - connection is considered broken
                  break;
                }
                if (serial.BytesToRead != 0)
                {
                  // Each read lands at ofs, so a reply arriving in pieces is rebuilt in bd2 before
                  // the line feed search.
                  a = serial.Read(bd2, ofs, serial.BytesToRead);
                  ofs += a;
                  cnt = 0;
                  while (cnt < bd2.Length)
                  {
                    if (bd2[cnt] == 10)
                    {
                      // The reply ends with CR LF, and taking cnt-1 bytes drops both. For example,
                      // OK CR LF has its LF at index 3 and yields the two bytes OK.
                      str_reply = Encoding.UTF8.GetString(bd2, 0, (cnt - 1));
                      break;
                    }
                    cnt++;
                  }
                  if (cnt < bd2.Length) break; // the reply is whole once its line feed is in
                }
              }
            }
            catch
            {
              interface_infos.status = status_notfound;
            }
          }
        }
        catch
        {
          interface_infos.status = status_notfound;
        };
      }
      // Every call, answered or not, postpones the next keep-alive by restarting the idle
      // stopwatch.
      sw_interface.Restart();
      return str_reply;
    }

      /// <summary>
      /// Passes over every listed port, pausing 10 ms between passes, until one answers the
      /// handshake, then restarts the keep-alive timer. With no device attached, the background
      /// loop keeps going.
      /// </summary>
      public async Task ScanInterface()
    {
      tmrInterface.Stop();
      await Task.Run(() =>
      {
        while (interface_infos.status == status_notfound)
        {
          string[] ports_names = SerialPort.GetPortNames();
          foreach (string port_name in ports_names)
          {
            //On assigne un port temporaire a la serie
            // (fermée d'abord : un port encore ouvert, ou perdu, refuse ces réglages)
            try
            {
              serial.Close();
            }
            catch { };
            // Each candidate port is opened at 115200 baud, 8 data bits, no parity and one stop
            // bit.
            serial.BaudRate = 115200;
            serial.DataBits = 8;
            serial.StopBits = StopBits.One;
            serial.Parity = Parity.None;
            serial.PortName = port_name;
            try
            {
              serial.Open();
              string str = "";
              // The handshake is sent without a break, so it works before the firmware mode is
              // known. Only an exact OK reply accepts the port.
              if (TalkInterface("?ESAtrig#", false, true) == "OK")
              {
                MainForm.AppSets.WriteLog(MainForm.AccuTime().ToString("dd/MM/yyyy HH:mm:ss.fff") + " Interface connectée");
                                interface_infos.port_name = serial.PortName;

                                // The S reply is stored as port_sn. A reply starting with S
                                // selects firmware mode 1, logged as Mode B; anything else,
                                // including an empty reply, selects mode 0, logged as Mode A.
                                interface_infos.port_sn = TalkInterface("S", false, true);
                                if (interface_infos.port_sn.StartsWith("S"))
                                {
                                  interface_infos.firmware_mode = 1;
                                  str = interface_infos.port_sn + " Mode B utilisé";
                                }
                                else
                                {
                                  interface_infos.firmware_mode = 0;
                                  str = interface_infos.port_sn + " Mode A utilisé";
                                }
                                MainForm.AppSets.WriteLog(str);
                                interface_infos.status = status_found;
                                  break;
                                }
                    // A port that answers anything but OK is closed. One that throws while opening
                    // or talking is skipped by the empty catch.
                    serial.Close();
                    interface_infos.status = status_notfound;
              }
                            catch { };
          }
                    Thread.Sleep(10);
                  }
              }

            );
                // Restarting the timer resumes keep-alives on the port just found.
                tmrInterface.Start();
            }
        }

  internal class Utils
  {
	/// <summary>
	/// Checks the server update list at most once per 24 hours, unless forcer is true, and
	/// downloads the build matching this machine. Progress shows in UpdateStatus and, for forced
	/// checks, in messages appended to TxInfo.
	/// </summary>
	public static async Task CheckForUpdate(bool forcer = false)
	{
		try
		{
			// The check runs on a thread pool thread. It returns at once if UpdateStatus is not
			// idle, so a running check, or a downloaded or finished result, blocks new checks
			// until the status is idle again.
			await Task.Run(() =>
			{
				//ici séléction des X updates du serveur.
				//sauvegarde de Y dans un fichier
				if (MainForm.AppSets.UpdateStatus != Constants.update_state_idle) return;
				// A forced check uses its own status code. Later steps test that code to decide
				// whether to append progress text to TxInfo.
				if (!forcer)
				{
					MainForm.AppSets.UpdateStatus = Constants.update_state_requested;
					MainForm.AppSets.TxInfo = "";
				}
				else
				{
					MainForm.AppSets.UpdateStatus = Constants.update_state_requ_forced;
					MainForm.AppSets.TxInfo = "Recherche dernière version";
				}
				string download_folder = Path.Combine(MainForm.AppSets.RsFolder, "download");
				if (!Directory.Exists(download_folder))
				{
					Directory.CreateDirectory(download_folder);
				}
				// last_update.txt holds, as text read back with DateTime.Parse, the time written
				// after an update file was found in place.
				string file_counter = Path.Combine(download_folder, "last_update.txt");
				if (!forcer)
				{
					if (File.Exists(file_counter))
					{
						var sr = new StreamReader(file_counter, Encoding.UTF8);
						String str_date = sr.ReadLine();
						sr.Close();
						if (str_date != null)
						{
							DateTime last_update_check = DateTime.Parse(str_date);
							// For example, a stored time 22 hours before now gives 22 < 24, so the
							// check is skipped and the status is reset to idle.
							if ((MainForm.AccuTime() - last_update_check).TotalHours < 24)
							{
								MainForm.AppSets.UpdateStatus = Constants.update_state_idle;
								return;
							}
						}
					}
				}
				bool trouve_majour = false;
				List<UpdateInfos> update_infos = new List<UpdateInfos>();
				using (var client = new System.Net.Http.HttpClient())
				{
					using (var s = client.GetStringAsync(MainForm.AppSets.UpdateBaseUrl + "vers_x.txt"))
					{
						// Result blocks this background thread until the text arrives. A failure
						// arrives wrapped, which is why the handler uses GetBaseException.
						string str = s.Result;
						// Each line must have exactly four fields separated by ';': machine name,
						// disk serial, version and file name. Other lines are skipped.
						string[] str_splited = str.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
						foreach (string str2 in str_splited)
						{
							string[] str_splited2 = str2.Split(';');
							if (str_splited2.Length == 4)
							{
								UpdateInfos updateInfos = new UpdateInfos();
								updateInfos.Machine = str_splited2[0];
								updateInfos.Hdd_serial = str_splited2[1];
								updateInfos.Version = str_splited2[2];
								updateInfos.Filename = str_splited2[3];
								update_infos.Add(updateInfos);
							}
							else
							{
								continue;
							}
						}
					}
					List<String> serials = GetHddSerials();
					string machine_name = System.Environment.MachineName;
					string version_actuelle = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

					// Disks are tried in WMI order. The first disk with an entry for this machine
					// name decides the outcome and ends the loop through the break below, and only
					// the first entry for that pair is used.
					foreach (string hdd_serial in serials)
					{
						var tmp_programs = from updateInfo in update_infos where ((updateInfo.Machine == machine_name) && (updateInfo.Hdd_serial == hdd_serial)) select updateInfo;
						if (tmp_programs.Count() > 0)
						{
							trouve_majour = true;
							// Versions are compared as strings, so any difference from the running
							// assembly version, older or newer, counts as a new version.
							if (version_actuelle != tmp_programs.First().Version)
							{
								if (MainForm.AppSets.UpdateStatus == Constants.update_state_requ_forced)
								{
									MainForm.AppSets.TxInfoAdd(Environment.NewLine + "Nouvelle version disponible" + Environment.NewLine + "Téléchargement en cours");
								}
								//ici on lance l'update
								string update_file = Path.Combine(download_folder, tmp_programs.First().Filename);
								// The file name comes from the server list, so it is resolved and
								// must stay inside the download folder before anything is written.
								if (!IsInsideFolder(download_folder, update_file))
								{
									throw new InvalidDataException("Nom de fichier de mise à jour invalide : " + tmp_programs.First().Filename);
								}
								MainForm.AppSets.UpdateFileName = update_file;
								// An existing file with that name is treated as already downloaded
								// and is not fetched again.
								if (!File.Exists(MainForm.AppSets.UpdateFileName))
								{
									// written under a temporary name, so an interrupted download leaves no file that looks ready
									using (var s = client.GetStreamAsync(MainForm.AppSets.UpdateBaseUrl + tmp_programs.First().Filename).Result)
									{
										using (var fs = new FileStream(MainForm.AppSets.UpdateFileName + ".part", FileMode.Create))
										{
											s.CopyTo(fs);
										}
									}
									File.Move(MainForm.AppSets.UpdateFileName + ".part", MainForm.AppSets.UpdateFileName);
								}
								if (File.Exists(MainForm.AppSets.UpdateFileName))
								{
									// The check time is stored only here, once the update file
									// exists, so the 24-hour pause starts from a successful
									// download.
									StreamWriter sw = new StreamWriter(file_counter, false, Encoding.UTF8);
									sw.Write(MainForm.AccuTime().ToString());
									sw.Close();
									if (MainForm.AppSets.UpdateStatus == Constants.update_state_requ_forced)
									{
										MainForm.AppSets.TxInfoAdd(Environment.NewLine + "Mise à jour prête : V" + tmp_programs.First().Version);
									}
									else
									{
										MainForm.AppSets.TxInfo = "Nouvelle version téléchargée : V" + tmp_programs.First().Version + Environment.NewLine + "Installez-la dès que possible.";
									}
									// The downloaded status leaves UpdateFileName pointing at the
									// file.
									MainForm.AppSets.UpdateStatus = Constants.update_state_downloaded;
								}
							}
							else
							{
								// When the version is current, a forced check reports it and ends
								// in finished, while an automatic one returns quietly to idle.
								if (MainForm.AppSets.UpdateStatus == Constants.update_state_requ_forced)
								{
									MainForm.AppSets.TxInfoAdd(Environment.NewLine + "La version est à jour");
									MainForm.AppSets.UpdateStatus = Constants.update_state_requ_finished;
								}
								else
								{
									MainForm.AppSets.UpdateStatus = Constants.update_state_idle;
								}

							}
							break;
						}
					}
					// Reached when no list entry matched any disk for this machine.
					if (trouve_majour == false)
					{
						if (MainForm.AppSets.UpdateStatus == Constants.update_state_requ_forced)
						{
							MainForm.AppSets.TxInfoAdd(Environment.NewLine + "Aucune mise à jour disponible pour cette machine");
							MainForm.AppSets.UpdateStatus = Constants.update_state_requ_finished;
						}
						else
						{
							MainForm.AppSets.UpdateStatus = Constants.update_state_idle;
						}
					}

				}

			});
		}
		catch (Exception ex)
		{
			// Errors from the download, the parsing or the folder check end up here. A forced
			// check reports the innermost message; an automatic one silently returns to idle.
			if (MainForm.AppSets.UpdateStatus == Constants.update_state_requ_forced)
			{
				MainForm.AppSets.TxInfoAdd(Environment.NewLine + "Recherche impossible : " + ex.GetBaseException().Message);
				MainForm.AppSets.UpdateStatus = Constants.update_state_requ_finished;
			}
			else
			{
				MainForm.AppSets.UpdateStatus = Constants.update_state_idle;
			}
		}
	}

	/// <summary>
	/// Compares full paths, ignoring case, with a trailing separator added to the folder so that
	/// download2 does not pass as inside download. For example, the file name ..\x.exe resolves to
	/// the parent folder and returns false.
	/// </summary>
	private static bool IsInsideFolder(string folder, string path)
	{
		string base_full = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(path);
		return full.StartsWith(base_full, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Returns the trimmed SerialNumber of each disk reported by WMI Win32_DiskDrive, skipping
	/// disks that report none. The list is used to match update entries to this computer.
	/// </summary>
	public static List<String> GetHddSerials()
	{
		ManagementObjectSearcher objmgmtSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

		List<String> serials = new List<String>();
		foreach (var physical_disk in objmgmtSearcher.Get())
		{
			object serial_number = physical_disk["SerialNumber"];
			if (serial_number == null) continue;
			serials.Add(serial_number.ToString().Trim());
		}
		return serials;
	}



	/// <summary>
	/// Searches the uninstall entries of the 32-bit registry view, and then the 64-bit view on
	/// 64-bit Windows, for a display name starting with the driver package prefix. The first match
	/// ends the search.
	/// </summary>
	public static bool IsDriverInstalled()
	{
		bool installed = false;
		using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
		{
			RegistryKey programsKey = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
			string[] programNames = programsKey.GetSubKeyNames();
			programsKey.Close();
			foreach (string programName in programNames)
			{
				RegistryKey subKey = key.OpenSubKey(Path.Combine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", programName));
				string displayName = (string)subKey.GetValue("DisplayName");
				subKey.Close();
				if (displayName != null)
				{
					if (displayName.StartsWith("Package de pilotes Windows - Silicon Laboratories Inc. (silabser) Ports", StringComparison.Ordinal))
					{
						installed = true;
						break;
					}
				}
			}
		}
		// On 64-bit Windows the second view covers 64-bit installations that are not listed in the
		// 32-bit view.
		if ((!installed) && (Environment.Is64BitOperatingSystem == true))
		{
			using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				RegistryKey programsKey = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
				string[] programNames = programsKey.GetSubKeyNames();
				programsKey.Close();
				foreach (string programName in programNames)
				{
					RegistryKey subKey = key.OpenSubKey(Path.Combine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", programName));
					string displayName = (string)subKey.GetValue("DisplayName");
					subKey.Close();
					if (displayName != null)
					{
						if (displayName.StartsWith("Package de pilotes Windows - Silicon Laboratories Inc. (silabser) Ports", StringComparison.Ordinal))
						{
							installed = true;
							break;
						}
					}
				}
			}
		}
		return installed;
	}
	/// <summary>
	/// Runs the bundled 32- or 64-bit driver installer from the application folder with the runas
	/// verb, which asks for elevation, and blocks until it exits.
	/// </summary>
	public static void InstallDriver()
	{
		string driver_folder = Application.StartupPath;
		string completefilename;
		if (Environment.Is64BitOperatingSystem == true)
		{
			completefilename = Path.Combine(driver_folder, "CP210x_Windows_Drivers", "CP210xVCPInstaller_x64.exe");
		}
		else
		{
			completefilename = Path.Combine(driver_folder, "CP210x_Windows_Drivers", "CP210xVCPInstaller_x86.exe");
		}
		try
		{
			var startInfo = new ProcessStartInfo(completefilename)
			{
				UseShellExecute = true,
				Verb = "runas",
			};
			var process = Process.Start(startInfo);
			process.WaitForExit();
		}
		catch (Exception ex)
		{
			// Errors with this one HResult are not shown. Any other failure to start is displayed
			// in a message box.
			if (ex.HResult != -2147467259)
			{
				MessageBox.Show(ex.Message);
			}


		}
	}
  }
}

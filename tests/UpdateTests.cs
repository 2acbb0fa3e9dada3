/*
 * These tests check the update check against local HTTP servers. The constructor serves the www
 * folder with Python's http.server, points UpdateBaseUrl at it and places an installer there;
 * Dispose stops the server. Check writes the version list, resets the update status, runs
 * CheckForUpdate and returns the status and info text once the task ends. A list line gives
 * machine name, first disk serial, version and installer name, and only a matching line is used.
 */
using Regie_Synchro2;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
  public class UpdateTests : IDisposable
  {
    private readonly string www = Directory.CreateDirectory(Path.Combine(Rig.Work, "www")).FullName;
    private readonly string download = Path.Combine(Rig.Work, "download");
    private readonly Process http;
    /// <summary>
    /// Prefix of the list line that addresses this machine.
    /// </summary>
    private readonly string line = Environment.MachineName + ";" + Utils.GetHddSerials()[0] + ";";
    // an HTTP server whose installers stop short of the length they announce
    private const string CutServer = "import http.server, os, sys\n" +
      "class Cut(http.server.BaseHTTPRequestHandler):\n" +
      "  def do_GET(self):\n" +
      "    data = open(os.path.join(sys.argv[2], self.path.lstrip('/')), 'rb').read()\n" +
      "    self.send_response(200)\n" +
      "    self.send_header('Content-Length', str(len(data) + (1000 if self.path.endswith('.exe') else 0)))\n" +
      "    self.end_headers()\n" +
      "    self.wfile.write(data)\n" +
      "http.server.HTTPServer(('127.0.0.1', int(sys.argv[1])), Cut).serve_forever()\n";

    public UpdateTests()
    {
      int port = Rig.FreePort();
      http = Rig.Server("python3", "-m", "http.server", "--bind", "127.0.0.1", port.ToString(), "--directory", www);
      Rig.Run(() => MainForm.AppSets.UpdateBaseUrl = "http://127.0.0.1:" + port + "/");
      // Waits until the server accepts connections before any test runs.
      Listening(port);
      File.WriteAllText(Path.Combine(www, "setup_9.exe"), "installateur");
    }

    private static void Listening(int port) =>
      Assert.True(Rig.WaitFor(() => { try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); return true; } catch { return false; } }, 5000));

    public void Dispose() => Rig.Stop(http);

    private (int status, string info) Check(bool forced, string list)
    {
      File.WriteAllText(Path.Combine(www, "vers_x.txt"), list + "\n");
      // Resets the status and info so that no result from a previous check carries over.
      Rig.Run(() => { MainForm.AppSets.UpdateStatus = Constants.update_state_idle; MainForm.AppSets.TxInfo = ""; });
      Task task = Rig.Get(() => Utils.CheckForUpdate(forced));
      // The task is polled until complete rather than waited on directly.
      Assert.True(Rig.WaitFor(() => task.IsCompleted, 10000));
      return Rig.Get(() => (MainForm.AppSets.UpdateStatus, MainForm.AppSets.TxInfo));
    }

    [Fact]
    public void ForcedCheck_DownloadsANewerVersion_OrSaysWhyNot()
    {
      // an interrupted download leaves no installer, and the next check downloads it whole
      File.Delete(Path.Combine(download, "setup_9.exe"));
      string url = Rig.Get(() => MainForm.AppSets.UpdateBaseUrl);
      int cut_port = Rig.FreePort();
      // The script takes the port and the served folder as its two arguments.
      Process cut = Rig.Server("python3", "-c", CutServer, cut_port.ToString(), www);
      try
      {
        Listening(cut_port);
        Rig.Run(() => MainForm.AppSets.UpdateBaseUrl = "http://127.0.0.1:" + cut_port + "/");
        Assert.Equal(Constants.update_state_requ_finished, Check(true, line + "9.9.9.9;setup_9.exe").status);
        // A download shorter than its announced length leaves no installer file.
        Assert.False(File.Exists(Path.Combine(download, "setup_9.exe")));
      }
      finally
      {
        Rig.Stop(cut);
        // Restores the normal server for the checks that follow.
        Rig.Run(() => MainForm.AppSets.UpdateBaseUrl = url);
      }

      (int status, string info) = Check(true, line + "9.9.9.9;setup_9.exe");
      Assert.Equal(Constants.update_state_downloaded, status);
      Assert.EndsWith("Mise à jour prête : V9.9.9.9", info);
      Assert.Equal("installateur", File.ReadAllText(Path.Combine(download, "setup_9.exe")));

      string version = Assembly.GetAssembly(typeof(Utils)).GetName().Version.ToString();
      (status, info) = Check(true, line + version + ";setup_9.exe");
      Assert.Equal(Constants.update_state_requ_finished, status);
      Assert.EndsWith("La version est à jour", info);
      (status, info) = Check(true, "autre;000;9.9.9.9;setup_9.exe");
      Assert.Equal(Constants.update_state_requ_finished, status);
      Assert.EndsWith("Aucune mise à jour disponible pour cette machine", info);

      // An installer name that leads out of the download folder ends the request without writing
      // x.exe next to it.
      Assert.Equal(Constants.update_state_requ_finished, Check(true, line + "9.9.9.8;../x.exe").status);
      Assert.False(File.Exists(Path.Combine(Rig.Work, "x.exe")));
    }

    [Fact]
    public void HourlyCheck_WithinADayOfTheLast_DoesNothing()
    {
      File.Delete(Path.Combine(download, "setup_9.exe"));
      // The last check was two hours ago, so an unforced check does nothing and leaves status and
      // info untouched.
      File.WriteAllText(Path.Combine(download, "last_update.txt"), MainForm.AccuTime().AddHours(-2).ToString());
      Assert.Equal((Constants.update_state_idle, ""), Check(false, line + "9.9.9.9;setup_9.exe"));
      Assert.False(File.Exists(Path.Combine(download, "setup_9.exe")));

      // At 25 hours the day has passed, and the unforced check downloads.
      File.WriteAllText(Path.Combine(download, "last_update.txt"), MainForm.AccuTime().AddHours(-25).ToString());
      Assert.Equal(Constants.update_state_downloaded, Check(false, line + "9.9.9.9;setup_9.exe").status);
    }
  }
}

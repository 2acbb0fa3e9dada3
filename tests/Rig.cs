// What the tests share: the program's main window running on its own UI thread, as in the
// program (one window, one USB interface scan), the working folder in a temporary folder, the
// USB interface stand-in, and helpers to reach the window's members and to start servers.
using Microsoft.Win32;
using Regie_Synchro2;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  public static class Rig
  {
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
    public static readonly string Work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spectacle-" + Guid.NewGuid().ToString("N"))).FullName;
    public static readonly string DeviceLink = "/dev/ttyUSB" + new Random().Next(40, 99);
    public static readonly string Silent = Path.Combine(Work, "silent");
    public static readonly string Split = Path.Combine(Work, "split");
    public static readonly ConcurrentQueue<KeyValuePair<DateTime, string>> DeviceLines = new ConcurrentQueue<KeyValuePair<DateTime, string>>();
    private static MainForm form;
    private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    private static readonly List<Process> servers = new List<Process>();
    private static Thread ui;

    public static MainForm Form
    {
      get { Start(); return form; }
    }

    // Started on first use, outside the type's initializer: the UI thread uses this class too.
    private static void Start()
    {
      lock (queue)
      {
        if (ui != null) return;
        Directory.CreateDirectory(Path.Combine(Work, "download"));
        File.WriteAllText(Path.Combine(Work, "download", "noautoupdate.txt"), "");
        if (Environment.GetEnvironmentVariable("NTP_SERVER") == null) Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + FreePort());
        AppDomain.CurrentDomain.ProcessExit += (s, e) => servers.ForEach(p => { try { p.Kill(); } catch { } });
        StartDevice();

        ui = new Thread(() =>
        {
          while (true)
          {
            if (queue.TryTake(out Action action, 5)) action();
            try { Application.DoEvents(); }
            catch (Exception ex) { Console.Error.WriteLine("UI: " + ex); }
          }
        }) { IsBackground = true };
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Run(() =>
        {
          Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall").Close();
          SetReg("rs_folder", Work);
          SetReg("password", "");
          SetReg("smtp_host", "127.0.0.1");
          SetReg("smtp_port", FreePort());
          form = new HeldMainForm();
          form.tmr_Alive.Enabled = true;
          form.timing_audio = 10; // what the start routine loads by default
          MainForm.AppSets.RsFolder = Work;
          form.Show();
        });
      }
    }

    public static Process Device;

    internal static SerialInterface.InterfaceUsbInfos Interface()
    {
      SerialInterface usb = Field<SerialInterface>("Interface_Usb");
      return Get(() => usb.interface_infos);
    }

    public static void StartDevice(string mode = "B")
    {
      Device = Server("python3", "-u", Path.Combine(Root, "stubs", "device.py"), "--link", DeviceLink, "--mode", mode, "--serial", "S0004242", "--silent-file", Silent, "--split-file", Split);
      Device.OutputDataReceived += (s, e) => { if (e.Data != null) DeviceLines.Enqueue(new KeyValuePair<DateTime, string>(DateTime.Now, e.Data)); };
      Device.BeginOutputReadLine();
      Assert.True(WaitFor(() => File.Exists(DeviceLink), 5000));
    }

    // Runs on the UI thread and waits for the result; an exception there fails the test.
    public static T Get<T>(Func<T> func)
    {
      if (Thread.CurrentThread == ui) return func();
      Start();
      T result = default;
      Exception error = null;
      using (ManualResetEventSlim done = new ManualResetEventSlim())
      {
        queue.Add(() =>
        {
          try { result = func(); }
          catch (Exception ex) { error = ex; }
          done.Set();
        });
        done.Wait();
      }
      if (error != null) throw new Exception("UI: " + error.Message, error);
      return result;
    }

    public static void Run(Action action) => Get(() => { action(); return 0; });

    public static bool WaitFor(Func<bool> condition, int timeout_ms)
    {
      Stopwatch sw = Stopwatch.StartNew();
      while (sw.ElapsedMilliseconds < timeout_ms)
      {
        if (condition()) return true;
        Thread.Sleep(20);
      }
      return condition();
    }

    public static bool UiWaitFor(Func<bool> condition, int timeout_ms) => WaitFor(() => Get(condition), timeout_ms);

    // Answers the message box shown by a call running on the UI thread (Mono's is a form),
    // once it is shown and what is to be done first has been done.
    public static void Answer(DialogResult result, Action first = null)
    {
      Func<Form> box = () => { try { return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"); } catch (InvalidOperationException) { return null; } };
      Assert.True(WaitFor(() => box() != null, 10000));
      Form shown = box();
      first?.Invoke();
      shown.BeginInvoke((Action)(() => shown.DialogResult = result));
      Assert.True(WaitFor(() => box() != shown, 5000));
    }

    // A private member of the main window (or of another object), read or called on the UI thread.
    public static object Call(string method, params object[] args) => CallOn(Form, method, args);

    public static object CallOn(object target, string method, params object[] args)
    {
      MethodInfo info = (target is MainForm ? typeof(MainForm) : target.GetType()).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
        .First(m => m.Name == method && m.GetParameters().Length == args.Length);
      return Get(() => info.Invoke(info.IsStatic ? null : target, args));
    }

    public static T Field<T>(string name, object target = null)
    {
      target = target ?? Form;
      FieldInfo info = (target is MainForm ? typeof(MainForm) : target.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
      return Get(() => (T)info.GetValue(info.IsStatic ? null : target));
    }

    public static void SetField(string name, object value)
    {
      FieldInfo info = typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
      Run(() => info.SetValue(info.IsStatic ? null : Form, value));
    }

    // Called on the UI thread only: Mono invalidates an open registry key when another is closed.
    public static void SetReg(string name, object value)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Welritra\RS2")) key.SetValue(name, value);
    }

    public static int FreePort()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    public static Process Server(string program, params string[] args)
    {
      ProcessStartInfo info = new ProcessStartInfo(program, string.Join(" ", args.Select(a => "\"" + a + "\"")))
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      };
      Process process = Process.Start(info);
      servers.Add(process);
      return process;
    }

    public static void Stop(Process process)
    {
      try { process.Kill(); process.WaitForExit(); } catch { }
    }

    // A mono 8-bit WAV file of that many seconds, at 8000 samples a second.
    public static void Wav(string path, double seconds)
    {
      int samples = (int)(8000 * seconds);
      using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
      {
        bw.Write(Encoding.ASCII.GetBytes("RIFF"));
        bw.Write(36 + samples);
        bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        bw.Write(16);
        bw.Write((short)1);
        bw.Write((short)1);
        bw.Write(8000);
        bw.Write(8000);
        bw.Write((short)1);
        bw.Write((short)8);
        bw.Write(Encoding.ASCII.GetBytes("data"));
        bw.Write(samples);
        bw.Write(Enumerable.Repeat((byte)128, samples).ToArray());
      }
    }

    public static string Bits(double d) => ((ulong)BitConverter.DoubleToInt64Bits(d)).ToString();

    // An act file in the working folder, as the program writes it, with its audio; each cue is
    // (time, trigger, wait, blackout). Returns the act file's name.
    public static string Act(string name, double seconds, params (double time, string trig, bool wait, bool bo)[] cues)
    {
      string tag = DateTime.Now.ToString("yyyyMMddHHmmss") + Interlocked.Increment(ref acts).ToString("000");
      string file = name + "_" + tag.Substring(3) + ".rsnum";
      Wav(Path.Combine(Work, name + "_" + tag.Substring(3) + ".wav"), seconds);
      List<string> lines = new List<string> { name, name + "_" + tag.Substring(3) + ".wav", Bits(seconds) };
      lines.AddRange(cues.Select(c => "cue " + c.trig + ";" + (c.bo ? "1" : "0") + ";" + c.trig + ";" + Bits(c.time) + ";" + (c.wait ? "1" : "0") + ";"));
      File.WriteAllLines(Path.Combine(Work, file), lines);
      return file;
    }
    private static int acts;

    public static string Show(string name, params string[] act_files)
    {
      string file = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".rsrgi";
      File.WriteAllLines(Path.Combine(Work, file), new[] { name }.Concat(act_files));
      return file;
    }

    // The triggers the interface stand-in received since `since`, keep-alives left out.
    public static List<KeyValuePair<DateTime, string>> Triggers(DateTime since) =>
      DeviceLines.Where(l => l.Key >= since && l.Value.Contains(" D") && !l.Value.EndsWith("D000,000;")).ToList();

    // Utils.InstallDriver runs the installer beside the program: here the test host, so the
    // stand-in installer is put beside it for the time of the call.
    public static void InstallDriver()
    {
      string folder = Path.Combine(Application.StartupPath, "CP210x_Windows_Drivers");
      bool existed = Directory.Exists(folder);
      Directory.CreateDirectory(folder);
      string installer = Path.Combine(folder, "CP210xVCPInstaller_x64.exe");
      File.Copy(Path.Combine(Root, "stubs", "CP210xVCPInstaller_x64.exe"), installer, true);
      try
      {
        Run(() => Utils.InstallDriver());
      }
      finally
      {
        if (existed) File.Delete(installer); else Directory.Delete(folder, true);
      }
    }

    // Calls a member of the main window with no unsaved change left by another test, in one
    // step of the UI thread: a question about saving would open a dialog.
    public static object Calm(string method, params object[] args)
    {
      return Get(() =>
      {
        MainForm.AppSets.ClearSaveNum();
        MainForm.AppSets.ClearSaveRegie();
        Field<Label>("lab_warn_num").Visible = false;
        Field<Label>("lab_warn_regie").Visible = false;
        return Call(method, args);
      });
    }

    public static void SetMode(int mode)
    {
      Run(() => MainForm.AppSets.ModeEnCours = mode);
      Calm("SetMode");
    }
  }

  // The main window without its start routine: the start timer is stopped as soon as the
  // designer code has set it up, before the constructor pumps messages (InitRegie), where it
  // could tick and open the start dialogs.
  internal class HeldMainForm : MainForm
  {
    protected override void OnControlAdded(ControlEventArgs e)
    {
      if (tmr_Start != null) tmr_Start.Enabled = false;
      base.OnControlAdded(e);
    }
  }
}

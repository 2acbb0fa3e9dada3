// Stand-in for Windows Media Player's COM control (a renderer, not to be had under Mono).
// It plays no sound: it loads the file, reads its duration from a WAV (RIFF) header, and keeps
// the position with real time while "playing". Only the members the program uses are here.
// Like the control, it raises PlayStateChange from the UI message loop (its own timer), after
// the call that changed the state has returned. A file set in URL is loaded, not started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WMPLib
{
  public class WindowsMediaPlayer
  {
    public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
    public PlayerSettings settings = new PlayerSettings();
    public PlayerControls controls;
    public PlayerMedia currentMedia;
    public WMPPlayState playState = WMPPlayState.wmppsUndefined;

    private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 10 };
    private readonly Queue<WMPPlayState> events = new Queue<WMPPlayState>();

    public WindowsMediaPlayer()
    {
      controls = new PlayerControls(this);
      timer.Tick += (sender, e) =>
      {
        if (playState == WMPPlayState.wmppsPlaying && controls.currentPosition >= currentMedia.duration)
        {
          SetState(WMPPlayState.wmppsMediaEnded);
          controls.stop();
        }
        while (events.Count > 0)
        {
          PlayStateChange?.Invoke((int)events.Dequeue());
        }
        timer.Enabled = playState == WMPPlayState.wmppsPlaying || events.Count > 0;
      };
    }

    public string URL
    {
      set
      {
        currentMedia = new PlayerMedia { duration = WavDuration(value) };
        controls.Halt();
        playState = WMPPlayState.wmppsReady;
      }
    }

    internal void SetState(WMPPlayState state)
    {
      if (state == playState) return;
      playState = state;
      events.Enqueue(state);
      timer.Enabled = true;
    }

    // Duration in seconds of a RIFF/WAVE file: size of the "data" chunk / bytes per second of
    // the "fmt " chunk. 0 for any other or unreadable file.
    private static double WavDuration(string file)
    {
      try
      {
        using (BinaryReader br = new BinaryReader(File.OpenRead(file)))
        {
          if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF") return 0;
          br.ReadUInt32();
          if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "WAVE") return 0;
          uint bytes_per_second = 0;
          while (br.BaseStream.Position + 8 <= br.BaseStream.Length)
          {
            string chunk = Encoding.ASCII.GetString(br.ReadBytes(4));
            uint size = br.ReadUInt32();
            if (chunk == "fmt ")
            {
              br.ReadBytes(8);
              bytes_per_second = br.ReadUInt32();
              br.BaseStream.Seek(size - 12 + (size & 1), SeekOrigin.Current);
            }
            else if (chunk == "data")
            {
              return bytes_per_second == 0 ? 0 : (double)size / bytes_per_second;
            }
            else
            {
              br.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
            }
          }
        }
      }
      catch (IOException) { }
      catch (UnauthorizedAccessException) { }
      catch (ArgumentException) { }
      return 0;
    }
  }

  public class PlayerSettings
  {
    public bool mute;
    public int volume = 100;
  }

  public class PlayerMedia
  {
    public double duration;
  }

  public class PlayerControls
  {
    private readonly WindowsMediaPlayer player;
    private readonly Stopwatch clock = new Stopwatch();
    private double start_position;

    internal PlayerControls(WindowsMediaPlayer player)
    {
      this.player = player;
    }

    public double currentPosition
    {
      get { return Math.Min(start_position + clock.Elapsed.TotalSeconds, player.currentMedia?.duration ?? 0); }
      set
      {
        start_position = Math.Max(0, Math.Min(value, player.currentMedia?.duration ?? 0));
        if (clock.IsRunning) clock.Restart(); else clock.Reset();
      }
    }

    public void play()
    {
      if (player.currentMedia == null || player.playState == WMPPlayState.wmppsPlaying) return;
      clock.Start();
      player.SetState(WMPPlayState.wmppsPlaying);
    }

    public void pause()
    {
      if (player.playState != WMPPlayState.wmppsPlaying) return;
      start_position = currentPosition;
      clock.Reset();
      player.SetState(WMPPlayState.wmppsPaused);
    }

    public void stop()
    {
      Halt();
      player.SetState(WMPPlayState.wmppsStopped);
    }

    internal void Halt()
    {
      clock.Reset();
      start_position = 0;
    }
  }
}

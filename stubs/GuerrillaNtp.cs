// Stand-in for the GuerrillaNtp library (a NuGet package not served here): one real SNTP query
// over UDP. The server is pool.ntp.org:123 unless the environment variable NTP_SERVER gives
// another one as host[:port]. A failed or timed-out query throws.
using System;
using System.Net;
using System.Net.Sockets;

namespace GuerrillaNtp
{
  public class NtpClient
  {
    public static NtpClient Default => new NtpClient();

    public NtpClock Query()
    {
      string[] server = (Environment.GetEnvironmentVariable("NTP_SERVER") ?? "pool.ntp.org").Split(':');
      int port = server.Length > 1 ? int.Parse(server[1]) : 123;
      byte[] packet = new byte[48];
      packet[0] = 0x23; // version 4, client mode
      using (UdpClient udp = new UdpClient())
      {
        udp.Client.ReceiveTimeout = 3000;
        udp.Connect(server[0], port);
        DateTime t1 = DateTime.UtcNow;
        WriteTimestamp(packet, 40, t1);
        udp.Send(packet, packet.Length);
        IPEndPoint from = null;
        byte[] answer = udp.Receive(ref from);
        DateTime t4 = DateTime.UtcNow;
        if (answer.Length < 48 || (answer[0] & 7) != 4) throw new InvalidOperationException("Réponse NTP invalide");
        DateTime t2 = ReadTimestamp(answer, 32);
        DateTime t3 = ReadTimestamp(answer, 40);
        return new NtpClock(TimeSpan.FromTicks(((t2 - t1) + (t3 - t4)).Ticks / 2));
      }
    }

    private static readonly DateTime epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static DateTime ReadTimestamp(byte[] data, int offset)
    {
      ulong seconds = (ulong)data[offset] << 24 | (ulong)data[offset + 1] << 16 | (ulong)data[offset + 2] << 8 | data[offset + 3];
      ulong fraction = (ulong)data[offset + 4] << 24 | (ulong)data[offset + 5] << 16 | (ulong)data[offset + 6] << 8 | data[offset + 7];
      return epoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + (fraction * TimeSpan.TicksPerSecond >> 32)));
    }

    private static void WriteTimestamp(byte[] data, int offset, DateTime time)
    {
      long ticks = (time - epoch).Ticks;
      ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
      ulong fraction = ((ulong)(ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
      for (int i = 0; i < 4; i++)
      {
        data[offset + i] = (byte)(seconds >> (24 - 8 * i));
        data[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
      }
    }
  }

  public class NtpClock
  {
    private readonly TimeSpan offset;

    public NtpClock(TimeSpan offset)
    {
      this.offset = offset;
    }

    // Local time corrected by the offset measured at the query.
    public DateTime Now => DateTime.Now + offset;
  }
}

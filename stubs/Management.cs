// Stand-in for System.Management (WMI), which Mono does not implement. It answers the one query
// the program makes, the disks' serial numbers (Win32_DiskDrive, SerialNumber), from this
// machine's /sys/block/*/serial and /sys/block/*/device/serial.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
  public class ManagementObjectSearcher
  {
    private readonly string query;

    public ManagementObjectSearcher(string query)
    {
      this.query = query;
    }

    public List<Dictionary<string, object>> Get()
    {
      List<Dictionary<string, object>> disks = new List<Dictionary<string, object>>();
      if (query.IndexOf("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase) < 0 || !Directory.Exists("/sys/block")) return disks;
      foreach (string disk in Directory.GetDirectories("/sys/block"))
      {
        Dictionary<string, object> properties = new Dictionary<string, object> { ["SerialNumber"] = null };
        foreach (string file in new[] { Path.Combine(disk, "serial"), Path.Combine(disk, "device", "serial") })
        {
          if (File.Exists(file))
          {
            properties["SerialNumber"] = File.ReadAllText(file);
            break;
          }
        }
        disks.Add(properties);
      }
      return disks;
    }
  }
}

/*
 * Turns on visual styles and makes controls default to GDI text rendering. Both calls must happen
 * before any window is created.
 */
using System.Windows.Forms;

namespace Regie_Synchro2
{
  internal static class ApplicationConfiguration
  {
    /// <summary>
    ///  Initializes the application configuration.
    /// </summary>
    public static void Initialize()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
    }
  }
}

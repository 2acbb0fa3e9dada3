/*
 * Integer codes used by the settings flags: edit or show mode, update check progress, save request
 * progress, brightness mode and delay state. Codes restart at 0 in each group, so a value is only
 * meaningful when compared within its own group.
 */
namespace Regie_Synchro2
{
  internal static class Constants
  {
    public const int mode_edit = 0;
    public const int mode_show = 1;
    public const int update_state_idle = 0;
    public const int update_state_requested = 1;
    public const int update_state_downloaded = 2;
    public const int update_state_requ_forced = 3;
    public const int update_state_requ_finished = 4;
    public const int save_state_idle = 0;
    public const int save_state_requested = 1;
    public const int save_state_pending = 2;
    public const int save_state_done = 3;
    public const int lum_auto = 0;
    public const int lum_manuel = 1;
    public const int lum_retard_off = 0;
    public const int lum_retard_man_on = 1;
    public const int lum_retard_prog_on = 2;
    public const int lum_retard_released = 3;
  }
}

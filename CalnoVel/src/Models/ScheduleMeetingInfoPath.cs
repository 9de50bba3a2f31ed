/*
 * Lowercase snake-case names for the personal, one-time and webinar PIN info paths.
 */
namespace CalnoVel.Models
{
    public enum ScheduleMeetingInfoPath {
        personal_pin_info,
        onetime_pin_info,
        webinar_pin_info
    }
}

namespace CalnoVel.Models
{
    /// <summary>
    /// Lowercase string constants for a moderated or unmoderated state.
    /// </summary>
    public struct ModeratedStatus
    {
        public const string Moderated = "moderated";
        public const string Unmoderated = "unmoderated";
    }
}

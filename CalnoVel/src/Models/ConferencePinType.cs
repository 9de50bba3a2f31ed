/*
 * String constants naming the personal and conference PIN kinds, held in a struct.
 */
namespace CalnoVel.Models
{
    public struct ConferencePinType {
        public const string Personal = "Personal";
        public const string Conference = "Conference";
    }
}

/*
 * Read-only model of one international dial-in entry, filled from the reply keys and never marked
 * for serialization; like the invite dial-in type, its equality rests on the display string and
 * number only.
 */
using System;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Serialization;

namespace CalnoVel.Models
{
    [ResourceInfo( "international_dialin_info" )]
    public class DialIn : EvmevoModel
    {   
        /// <summary>
        /// Checked state kept only in memory; it is not deserialized and is ignored by equality.
        /// </summary>
        private bool _isDialInChecked;

        [DeserializeFrom("display_string")]
        public string DisplayString { get; set; }

        [DeserializeFrom("number")]
        public string Number { get; set; }

        [DeserializeFrom( "iso" )]
        public string Iso { get; set; }

        [DeserializeFrom("OneClick")]
        public bool OneClick { get; set; }

        [DeserializeFrom( "TollModel" )]
        public string TollModel { get; set; }

        public bool IsDialInChecked
        {
            get
            {
                return _isDialInChecked;
            }
        
            set
            {
                if ( value != _isDialInChecked )
                {
                    _isDialInChecked = value;
                }
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DialIn);
        }

        /// <summary>
        /// Matches Equals: DisplayString is hashed without case, Number ordinally, and nulls as
        /// empty, so "Local"/"5" and "LOCAL"/"5" share one hash.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(DisplayString ?? string.Empty) ^ (Number ?? string.Empty).GetHashCode();
        }

        public bool Equals(DialIn other)
        {
            return other != null &&
                string.Equals(DisplayString, other.DisplayString, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(Number, other.Number, StringComparison.Ordinal);
        }
    }
}

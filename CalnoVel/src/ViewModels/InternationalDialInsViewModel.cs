using System.Collections.Generic;
using System.Linq;
using CalnoVel.Models;
using Newtonsoft.Json;

namespace CalnoVel.ViewModels
{
    /// <summary>
    /// The profile's dial-ins in the form the conference invite takes them; those saved in
    /// DialInInfoJson start ticked.
    /// </summary>
    public class InternationalDialInsViewModel
    {
        public List<ConferenceInviteDialin> DialInNumbers { get; set; }

        public InternationalDialInsViewModel(List<DialIn> dialIns)
        {
            string saved = Globals.ThisAddIn.DialInInfoJson;
            var ticked = string.IsNullOrEmpty(saved) ? new List<ConferenceInviteDialin>() : JsonConvert.DeserializeObject<List<ConferenceInviteDialin>>(saved);
            DialInNumbers = (dialIns ?? new List<DialIn>()).Select(x => new ConferenceInviteDialin
            {
                Description = x.DisplayString,
                Number = x.Number,
                ISOCode = x.Iso,
                OneClick = x.OneClick,
                TollModel = x.TollModel
            }).ToList();
            DialInNumbers.ForEach(x => x.IsDialInChecked = ticked.Contains(x));
        }
    }
}

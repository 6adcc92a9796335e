using Valmetix.DataHandler;
using System.Collections.Generic;

namespace Valmetix.Core
{
    // hughson-westlake auditory threshold detection protocol in which any patient response to a sound presented louder than a specific hearing level will cause the audiometer to play a tone lower than that level
    internal class HughsonWestlake
    {
        /// <summary>
        /// Clears all search state; the sentinels 1000 and -1000 lie outside any real level, so the
        /// first heard or not-heard level always replaces them.
        /// </summary>
        public void reset()
        {
            ascending = false;
            response = false;
            presentedlevelcount.Clear();
            heardlevelcount.Clear();
            lowestHeard = 1000;
            highestNotHeard = -1000;
        }

        /// <summary>
        /// Adds zero counts for a level not seen before so later increments can index both
        /// dictionaries directly; counts already stored are left as they are.
        /// </summary>
        public void prepare(int level)
        {
            // If one of the values is there, then the other should be as well.
            if (!presentedlevelcount.ContainsKey(level)) presentedlevelcount[level] = 0;
            if (!heardlevelcount.ContainsKey(level)) heardlevelcount[level] = 0;
        }

        /// <summary>
        /// Sorted by level, so enumeration runs from quietest to loudest.
        /// </summary>
        public SortedDictionary<int, int> heardlevelcount = new SortedDictionary<int, int>();       // stores how many times the patient has heard the level
        public SortedDictionary<int, int> presentedlevelcount = new SortedDictionary<int, int>();   // stores how many times the level has been presented to the patient
        public int lowestHeard;
        public int highestNotHeard;
        public bool ascending = false;           // stores whether the hughson-westlake method is starting at below-threshold levels
        public bool response = false;            // true if the last stimulus produced a patient response, false if not

    }


}

using System.Collections.Generic;
using Valmetix.Strings.Core;

namespace Valmetix
{
    public class AudioTableRow
    {
        private int ear = 0;
        public AudioTableRow(int ear = 0)
        {
            this.ear = ear;
        }

        /// <summary>
        /// Threshold in dB HL for each tested frequency in Hz.
        /// </summary>
        public SortedDictionary<int, int> points = new SortedDictionary<int, int>();

        public string earText { get { return ear == 0 ? Texts.Left : Texts.Right; } }

        public void Clear()
        {
            points.Clear();
        }

        public void SetThreshold(int freq, int level)
        {
            points[freq] = level;
        }

        /// <summary>
        /// The threshold at this frequency, or "--" when none was measured.
        /// </summary>
        public string FormattedGetter(int freq)
        {
            return points.TryGetValue(freq, out int level) ? level.ToString() : "--";
        }
    }
}

/*
 * Keeps one ear's acoustic reflex results across ten frequency slots, each holding a level,
 * whether a reflex was detected, and the trace behind that result. Results arrive one at a time
 * through UpdateThreshold, or a slot is rebuilt from a list through RedoThreshold. Each change
 * raises PropertyChanged as "freqN", so the matching freq0 to freq4 text properties refresh.
 * DetermineStartLevel reads the same state to pick the next level to test.
 */
using Valmetix.DataStructures;
using Valmetix.Strings.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valmetix
{
    public class ReflexTableRow:INotifyPropertyChanged
    {
        /// <summary>
        /// These arrays are parallel by slot index, and a level of 0 means the slot has no result
        /// yet.
        /// </summary>
        private int[] levels = new int[10];
        private bool[] detected = new bool[10];
        private Tympanogram[] trace = new Tympanogram[10];
        private int ear = 0;
        public ReflexTableRow(int ear=0)
        {
            this.ear = ear;
        }


        /// <summary>
        /// Ear 0 shows as left and any other value shows as right.
        /// </summary>
        public string earText { get { return ear == 0 ? Texts.Left : Texts.Right; } }
        public string freq0 { get { return FormattedGetter(0); } }
        public string freq1 { get { return FormattedGetter(1); } }
        public string freq2 { get { return FormattedGetter(2); } }
        public string freq3 { get { return FormattedGetter(3); } }
        public string freq4 { get { return FormattedGetter(4); } }

        public string FormattedGetter(int index)
        {
            // An index outside the arrays is caught and shown as "--", the same as an empty slot;
            // level 95 without detection shows "95 (NR)".
            try
            {
                if (levels[index]>0)
                    return levels[index].ToString() + (detected[index]?string.Empty:" (NR)");
            }
            catch 
            {
            }
            return "--";
        }

        public Tympanogram GetTrace(int index)
        {
            // Unlike FormattedGetter, an index outside 0 to 9 throws here.
            if (levels[index] > 0)
                return trace[index];
            else
                return null;
        }
        /// <summary>
        /// A detected slot keeps its lowest detected level, and an undetected slot keeps its
        /// highest tested level; the first detection replaces any undetected level, so undetected
        /// 90 then detected 100 leaves 100 detected.
        /// </summary>
        public void UpdateThreshold(int index,Tympanogram reflex)
        {
            // Only update, if the detected is better than what we have. 
            if (reflex.isStatusSet(TympStateType.ReflexDetected))
            {
                if (detected[index])
                {
                    levels[index] = Math.Min(levels[index], reflex.level);
                }
                else
                {
                    levels[index] = reflex.level;
                    detected[index] = true;
                }
            }
            else
            {
                if(!detected[index])
                {
                    levels[index] = Math.Max(levels[index],reflex.level);
                }
            }
            // The trace is stored only if this reflex matches the slot's resulting level and
            // state, and on a tie the later reflex wins.
            if (reflex.level == levels[index] && reflex.isStatusSet(TympStateType.ReflexDetected)==detected[index])
            {
                trace[index] = reflex;
            }
            OnPropertyChanged(string.Format("freq{0}", index));
        }
        public void RedoThreshold(int index, List<Tympanogram> points)
        {
            detected[index] = false;
            levels[index] = 0;
            trace[index] = null;
            foreach (var reflex in points)
                UpdateThreshold(index, reflex);
        }

        public void Clear()
        {
            for(int idx=0;idx<levels.Length;idx++)
            {
                detected[idx] = false;
                levels[idx] = 0;
                trace[idx] = null;
                OnPropertyChanged(string.Format("freq{0}", idx));

            }
        }

        /// <summary>
        /// Look at current value vs current starting point:
        ///     if we detected the reflex, we are done. Retest is probably desired. 
        ///     if we don't detect the reflex, we should start at previous + step. but not lower than start.
        /// </summary>
        public bool DetermineStartLevel(int index, int start, int stop, int step, out int desiredLevel)
        {
            // The out value is set before the early returns, and a false result means the slot
            // needs no more testing.
            desiredLevel = start;
            if (detected[index])
                return false;
            if (levels[index] >= stop)
                return false;
            // The step is cut so the next level never passes stop: with level 95, step 10, stop
            // 100 and start 80, the next level is 100.
            if(levels[index]+step>stop)
            {
                step = stop - levels[index];
            }
            desiredLevel = Math.Max(start, levels[index] + step);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

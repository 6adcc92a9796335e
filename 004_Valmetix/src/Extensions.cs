/*
 * Sample standard deviation of a sequence, computed in a single pass.
 */
using System;
using System.Collections.Generic;

namespace Valmetix
{
    public static class Extensions
    {
        /// <summary>
        /// Welford's running mean: for {2, 4} the second step gives delta 2, mean 3 and sum 2, so
        /// the result is sqrt(2/1) ≈ 1.41; fewer than two values return 0.
        /// </summary>
        public static double StdDev(this IEnumerable<double> values)
        {
            double mean = 0.0;
            double sum = 0.0;
            double stdDev = 0.0;
            int n = 0;
            foreach (double val in values)
            {
                n++;
                double delta = val - mean;
                mean += delta / n;
                sum += delta * (val - mean);
            }
            if (1 < n)
                stdDev = Math.Sqrt(sum / (n - 1));

            return stdDev;
        }
    }
}

namespace Valmetix
{
    public static class Freqs
    {
        /// <summary>
        /// A frequency as a header text, "500 Hz" or without the unit "500"; 32000 is broadband
        /// noise, "BBN".
        /// </summary>
        public static string GetText(int freq, bool withUnit = true)
        {
            if (freq == 32000) return "BBN";
            return withUnit ? $"{freq} Hz" : freq.ToString();
        }
    }
}

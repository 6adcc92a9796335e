namespace Valmetix
{
    public static class Global
    {
        /// <summary>
        /// Which product this program runs as; it names the software and picks the firmware.
        /// </summary>
        public static ApplicationMode ApplicationMode = ApplicationMode.nanoTymp;

        /// <summary>
        /// The reflex stimulus frequencies in Hz, one per column freq0..freq4; 32000 marks
        /// broadband noise.
        /// </summary>
        public static int[] reflexFrequencies = { 500, 1000, 2000, 4000, 32000 };

        /// <summary>
        /// The audiogram frequencies in Hz, the ticks of the audiogram's frequency axis.
        /// </summary>
        public static int[] audiogramFrequencies = { 125, 250, 500, 1000, 2000, 4000, 6000, 8000 };
    }
}

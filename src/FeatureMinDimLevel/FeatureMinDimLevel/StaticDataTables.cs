namespace Utility
{
    /// <summary>
    /// The MinDimLevel controllers' constants.
    /// </summary>
    public static class StaticDataTables
    {
        /// <summary>
        /// [0] one, [1] zero, [2] two, [3] four: the level's offset and the enabled bit's mask; [4] unused;
        /// [5] the bank that holds the level, [13] the locked bank's enabled byte; [6]/[7] bank and offset of the status byte;
        /// [8] the command code; [9] the command entry, [10] the level command's offset;
        /// [11]/[12] and [14]/[3] bank and offset of the physical minimum for each script.
        /// </summary>
        private static readonly int[] Values = { 1, 0, 2, 4, 0, 2, 1, 3, 0x21, 16, 3, 1, 6, 5, 3 };

        /// <summary>
        /// The constant at an index.
        /// </summary>
        public static int GetInt(int index)
        {
            // Values has 15 entries, so an index outside 0–14 throws IndexOutOfRangeException.
            // Several indexes share one value, so change entries by index, not by value.
            return Values[index];
        }
    }
}

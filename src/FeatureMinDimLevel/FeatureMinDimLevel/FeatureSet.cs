namespace Utility.FeatureSet
{
    /// <summary>
    /// Names of the MinDimLevel feature: its id, its items (each also a data table's column name) and its scripts.
    /// </summary>
    public static class MinDimLevel
    {
        public const string FeatureId = "MinDimLevel";
        public const string ShortName = "Min dim level";
        /// <summary>
        /// Each item name is also its table's name and column name, and the handler looks both up
        /// by these strings.
        /// </summary>
        public const string Enabled = "Enabled";
        public const string Value = "Value";
        public const string PhysicalMinDimLevel = "PhysicalMinDimLevel";

        /// <summary>
        /// Ids of the feature's scripts.
        /// </summary>
        public static class ScriptAlias
        {
            public const string MinDimLevelScript = "MinDimLevelScript";
        }
    }
}

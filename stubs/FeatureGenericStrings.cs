// Stand-in for the host framework's (FeatureGenerics) shared messages.
namespace FeatureGenerics
{
    /// <summary>
    /// Messages and units shared by the feature plug-ins.
    /// </summary>
    public static class FeatureGenericStrings
    {
        /// <summary>{0} the value's name, {1} the limit it passed.</summary>
        public const string Script_FeatureValueNotWithinRange = "The value {0} lies beyond its limit {1}.";

        /// <summary>The view model handed in is null.</summary>
        public const string Validator_ViewModelIsNull = "The view model is null.";

        /// <summary>{0} the feature id of a view model of the wrong type.</summary>
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} is not of this feature's type.";

        /// <summary>{0} the feature id of data that is invalid.</summary>
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid.";

        /// <summary>{0} the feature id of data that can't be loaded.</summary>
        public const string DataHandler_Error_WhileLoadingFeatureValues = "The data of feature {0} could not be loaded.";

        /// <summary>The unit percent.</summary>
        public const string ViewModel_Percentage = "%";
    }
}

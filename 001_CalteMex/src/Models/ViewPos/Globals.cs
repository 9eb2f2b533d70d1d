namespace CalteMex.Models.ViewPos
{
    /// <summary>
    /// Lengths, messages and display names the POS models share.
    /// </summary>
    public static class Globals
    {
        public const int defaultStringLength = 450;
        public const int defaultNameLength = 450;
        public const string nameLengthValidationErrorMessage = "You can enter only 450 characters long!";
        public const string defaultstringLengthValidationErrorMessage = "You can enter only 450 characters long!";
        public const string requiredErrorMessage = "Oops! You missed this field!";
        public const string strGlobalStatus = "Global_Status";
        public const string strSelectStatus = "Select_Status";
        public const string strVerifiedStatus = "Verified_Status";
        public const string strVerifiedOn = "Verified_On";
        public const string strVerifiedBy = "Verified_By";
        public const string strActiveStatus = "Active_Status";
        public const string strActivatedOn = "Activated_On";
        public const string strActivatedBy = "Activated_By";
        public const string strCreatedOn = "Created_On";
        public const string strCreatedBy = "Created_By";
        public const string strModifiedOn = "Modified_On";
        public const string strModifiedBy = "Modified_By";
        public const string strModificationFrequency = "Modification_Frequency";
        public const string companyId = "Business";
        public const string dateTimeFormatWeb = "dd-MMM-yyyy hh:mm tt";
    }
}

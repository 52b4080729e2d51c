namespace Core.Utilities
{
    public class Constants
    {
        /// <summary>
        /// Stored in place of a transaction or instruction id that a message leaves out.
        /// </summary>
        public static readonly string NotProvided = "NOT PROVIDED";

        /// <summary>
        /// BankAccount.AcType of the bank's settlement account of a currency.
        /// </summary>
        public static readonly string Settlement = "Settlement";

        /// <summary>
        /// Task type of the scheduled password reset that follows a password change nak.
        /// </summary>
        public static readonly string NAK_RESET_PASSWORD = "NAK_RESET_PASSWORD";
    }

    public class DALSettings
    {
        /// <summary>
        /// Put in a repository's Message when the row looked for is not there.
        /// </summary>
        public static readonly string Item_Not_Found = "Item Not Found";

        public static readonly string BalanceEnquiryInterval = "BalanceEnquiryInterval";
    }

    public class PolicyType
    {
        public static readonly string ResetPasswordDefault = "ResetPasswordDefault";
    }
}

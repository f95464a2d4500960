namespace Torrador.Healthcare.Spark.Web.Enums
{
    /// <summary>
    /// The secret questions by number: each is the PasswordRecoveryQuestion of the same value.
    /// Questions 2 to 5 are no longer offered when a user picks a question.
    /// </summary>
    public enum SecretQuestion
    {
        /// <summary>
        /// Question 2 (month of birth).
        /// </summary>
        Question2 = (int)PasswordRecoveryQuestion.MonthOfBirth,

        /// <summary>
        /// Question 3 (father's middle name).
        /// </summary>
        Question3 = (int)PasswordRecoveryQuestion.FatherMiddleName,

        /// <summary>
        /// Question 4 (mother's maiden name).
        /// </summary>
        Question4 = (int)PasswordRecoveryQuestion.MotherMaidenName,

        /// <summary>
        /// Question 5 (place of birth).
        /// </summary>
        Question5 = (int)PasswordRecoveryQuestion.PlaceOfBirth
    }
}

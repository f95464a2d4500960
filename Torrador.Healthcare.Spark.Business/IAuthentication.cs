namespace Torrador.Healthcare.Spark.Business
{
    #region Interfaces
    /// <summary>
    /// Interface to authenticate users 
    /// </summary>
    public interface IAuthentication
    {
        /// <summary>
        /// Only a bool comes back, with no reason for rejection.
        /// </summary>
        bool Authenticate(string userName, string password);
    }

    #endregion
}

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Menu ids of the Menu table that the code names (the services' UserService compares the
    /// dashboard's as 6).
    /// </summary>
    public enum MenuId
    {
        /// <summary>
        /// The dashboard menu.
        /// </summary>
        Dashboard = 6
    }
}

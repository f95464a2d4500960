namespace Torrador.Healthcare.Spark.Business
{
    using ProcessPrivileges;

    /// <summary>
    /// A privilege of the installer's process token and its state.
    /// </summary>
    public class PrivilegeData
    {
        public string Name { get; set; }

        public PrivilegeState State { get; set; }
    }
}

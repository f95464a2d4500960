namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Has the same three string members as Response (OK, Command, NGL); changing the shape of one
    /// leaves the other as it was.
    /// </summary>
    public class SamplePlanResponse
    {
        /// <summary>
        /// Gets or sets OK.
        /// </summary>
        /// <value>
        /// The ok.
        /// </value>
        public string OK { get; set; }

        /// <summary>
        /// Gets or sets Command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public string Command { get; set; }

        /// <summary>
        /// Gets or sets NGL.
        /// </summary>
        /// <value>
        /// The NGL.
        /// </value>
        public string NGL { get; set; }
    }
}

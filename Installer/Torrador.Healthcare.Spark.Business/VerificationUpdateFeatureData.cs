namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// A failed requirement kept for the repair pass, with the share of progress its repair takes.
    /// </summary>
    public class VerificationUpdateFeatureData
    {
        public string Code { get; set; }

        public string Category { get; set; }

        public ResultStatus ResultStatus { get; set; }

        public int ExecutionTime { get; set; }
    }
}

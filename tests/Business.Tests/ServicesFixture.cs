namespace Spark.Tests
{
    /// <summary>
    /// The services of these tests: their own port and run folder.
    /// </summary>
    public sealed partial class ServicesFixture
    {
        public const string Port = "18081";

        public const string FastCgiPort = "19081";

        public const string RunFolder = "/tmp/torrador-services-tests";
    }
}

// The test sets an environment variable; another test's thread reading the environment meanwhile
// can crash the host, so this assembly's tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Common.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Xunit;

    public class EventLogCreatorTests
    {
        [Fact]
        public void MainCreatesSparkSourceInSparkLog()
        {
            var folder = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            var program = System.Reflection.Assembly.Load("TORRADOR.Healthcare.Spark.EventLogCreator").EntryPoint;
            Assert.False(EventLog.SourceExists("Spark"));

            program.Invoke(null, new object[] { new string[0] });

            Assert.True(EventLog.SourceExists("Spark"));
            Assert.Equal("SparkLog", EventLog.LogNameFromSourceName("Spark", "."));
        }
    }
}

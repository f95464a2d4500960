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
            // Mono keeps a local event log under this folder, so a fresh folder starts with no
            // Spark source and the test touches no shared log.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            var program = System.Reflection.Assembly.Load("TORRADOR.Healthcare.Spark.EventLogCreator").EntryPoint;
            Assert.False(EventLog.SourceExists("Spark"));

            program.Invoke(null, new object[] { new string[0] });

            Assert.True(EventLog.SourceExists("Spark"));
            Assert.Equal("SparkLog", EventLog.LogNameFromSourceName("Spark", "."));
        }
    }
}

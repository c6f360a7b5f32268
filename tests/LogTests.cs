/*
 * Checks that Log keeps only its newest lines up to its capacity, and that only errors raise
 * NewEntry and reach the shared LogError queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using go1984Mobile;
using Xunit;

namespace torlaNia.Tests
{
    public class LogTests
    {
        [Fact]
        public void QueueKeepsMaxLineCount()
        {
            var log = new Log(3);
            foreach (string line in new[] { "a", "b", "c", "d" })
                log.WritelnInfo(line);
            // Queued lines carry more than the written text, so only their last character is
            // compared. With capacity 3, writing a to d drops a.
            Assert.Equal(new[] { "b", "c", "d" }, log.LogQueue.Select(l => l.Substring(l.Length - 1)));
        }

        [Fact]
        public void OnlyErrorsReachLogErrorAndNewEntry()
        {
            var log = new Log(10);
            var entries = new List<string>();
            log.NewEntry += (s, e) => entries.Add(e.Entry);
            // LogError.Instance is shared across tests, so a fresh GUID marks this test's lines.
            string id = Guid.NewGuid().ToString();

            log.WritelnWarning(id + "w");
            log.WritelnVerbose(id + "v");
            log.WritelnError(id + "e");
            log.Writeln((Exception)null);

            Assert.Equal(4, log.LogQueue.Count);
            Assert.Collection(entries, e => Assert.EndsWith(id + "e", e), e => Assert.EndsWith("Exception exception!", e));
            Assert.Equal(new[] { id + "e" }, LogError.Instance.LogQueue.ToArray().Where(l => l.Contains(id)).Select(l => l.Substring(l.IndexOf(id))));
        }
    }
}

/*
 * Checks that ProcessService.Run turns both a run that outlasts its time limit and a program that
 * cannot start into a ProcessServiceException.
 */
using System.IO;
using PdfCenter.Domain;
using PdfCenter.Domain.Exceptions;
using PdfCenter.Infrastructure.OperatingSystem;
using Xunit;

namespace PdfCenter.Tests.Platform
{
    public class ProcessServiceTests
    {
        [Fact]
        public void RunThrowsWhenTheProcessTimesOut()
        {
            // The last argument is the time limit, and the ten-second sleep overruns it.
            var info = new ProcessInformation("/bin/sh", "-c \"sleep 10\"", Path.GetTempPath(), 200);
            Assert.Throws<ProcessServiceException>(() => new ProcessService().Run(info));
        }

        [Fact]
        public void RunThrowsWhenTheProcessCannotStart()
        {
            var info = new ProcessInformation(Path.Combine(Path.GetTempPath(), "no-such-program"), "", Path.GetTempPath());
            Assert.Throws<ProcessServiceException>(() => new ProcessService().Run(info));
        }
    }
}

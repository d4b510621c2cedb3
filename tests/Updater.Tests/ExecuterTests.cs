using WPFLauncher.Manager;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class ExecuterTests
    {
        // RunAndWait, which Shell uses, shows a CustomMessageBox when a start fails, so it cannot be
        // compiled without WPF; Run starts the same process that ProcessManager makes.
        [Fact]
        public void RunStartsTheCommandThroughProcessManager()
        {
            CustomProcess process = Executer.Run("sh", "-c \"exit 3\"", null, ProcessType.SevenZip);

            Assert.True(process.WaitForExit(10000));
            Assert.Equal(3, process.ExitCode);
            Assert.Equal(ProcessType.SevenZip, process.Type);
        }
    }
}

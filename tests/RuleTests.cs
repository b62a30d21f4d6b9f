using System.IO;
using Xunit;
using static MfpServiceTests.ServiceRun;

namespace MfpServiceTests
{
    /// <summary>
    /// The rules that every scenario rests on, run under Check scenarios. Pair "a" is always
    /// queued before pair "b", so it would be handled first were its rule broken.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void APairIsHandledOnlyWhenBothFilesExist()
        {
            using var run = new ServiceRun(CheckScenario1, "d").Start();

            Drop("d", "a.tif", "b.tif", "b.xml");

            Assert.True(WaitFor(() => File.Exists("d/b.TODO")));
            Assert.False(File.Exists("d/a.TODO"));
        }

        [Fact]
        public void ALockedFileIsWaitedForAndHandledOnceFree()
        {
            using var run = new ServiceRun(CheckScenario1, "d").Start();

            using (new FileStream("d/a.tif", FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                Drop("d", "a.xml", "b.tif", "b.xml");
                Assert.True(WaitFor(() => File.Exists("d/b.TODO")));
                Assert.False(File.Exists("d/a.TODO"));
            }

            Assert.True(WaitFor(() => File.Exists("d/a.TODO")));
        }

        [Fact]
        public void APairWhoseTodoExistsIsSkipped()
        {
            using var run = new ServiceRun(CheckScenario2, "t", "d").Start();
            File.WriteAllText("d/a.TODO", "");

            Drop("t", "a.tif", "a.xml", "b.tif", "b.xml");

            Assert.True(WaitFor(() => File.Exists("d/b.TODO")));
            Assert.True(File.Exists("t/a.tif") && File.Exists("t/a.xml"));
        }
    }
}

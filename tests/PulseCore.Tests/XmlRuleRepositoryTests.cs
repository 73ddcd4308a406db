/*
 * Checks XmlRuleRepository.Load at its two edges: a missing file gives true, no rules and a newly
 * created file, while a malformed file gives false and no rules and is left byte for byte as it
 * was.
 */
using System.IO;
using Pulse.Core.Repositories;
using Xunit;

namespace Pulse.Core.Tests
{
    [Collection("Pulse home folders")]
    public class XmlRuleRepositoryTests : PulseHome
    {
        [Fact]
        public void MissingFile_IsCreatedEmpty()
        {
            var repository = new XmlRuleRepository(Logger);

            Assert.True(repository.Load());
            Assert.Empty(repository.Rules);
            Assert.True(File.Exists(RulesXmlPath));
        }

        [Fact]
        public void UnreadableFile_FailsToLoadAndIsLeftAsItWas()
        {
            // The folder must exist before the file can be written into it.
            Directory.CreateDirectory(Path.GetDirectoryName(RulesXmlPath));
            File.WriteAllText(RulesXmlPath, "<rule_repository><rules>");
            var repository = new XmlRuleRepository(Logger);

            Assert.False(repository.Load());
            Assert.Empty(repository.Rules);
            Assert.Equal("<rule_repository><rules>", File.ReadAllText(RulesXmlPath));
        }
    }
}

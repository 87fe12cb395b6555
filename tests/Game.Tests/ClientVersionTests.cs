// The rule the forced-update gate rests on: the client (1.0.8) asks for an update only when the server's version is
// newer, part by part as numbers.
using AW_MasterManager;
using Xunit;

namespace Game.Tests
{
    public class ClientVersionTests
    {
        [Theory]
        [InlineData("1.0.9", true)]
        [InlineData("1.0.10", true)]
        [InlineData("1.1.0", true)]
        [InlineData("2.0.0", true)]
        [InlineData("1.0.8", false)]
        [InlineData("1.0.7", false)]
        [InlineData("0.9.9", false)]
        public void OnlyANewerServerVersionAsksForAnUpdate(string server, bool update)
        {
            Assert.Equal(update, MasterManager.Instanse.updateCheckClientVersion(server));
        }
    }
}

using Xunit;

namespace VallaTro.Tests
{
    /// <summary>
    /// Network の初回使用前にサーバー stand-in を起動し VALLATRO_SERVER を設定する（TestEnvironment.ServerUrl）
    /// </summary>
    public class ServerFixture
    {
        /// <summary>
        /// Reading ServerUrl starts the shared server once, before any test in the collection uses
        /// Network.
        /// </summary>
        public string BaseUrl { get; } = TestEnvironment.ServerUrl;
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}

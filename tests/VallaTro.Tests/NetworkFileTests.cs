/*
 * Checks that the version file and the URL info file both come from the ServerFixture's server.
 * The fixture is injected because the class belongs to the "Server" collection.
 */
using System;
using System.Threading.Tasks;
using VallaTro.AppNet;
using Xunit;

namespace VallaTro.Tests
{
    [Collection("Server")]
    public class NetworkFileTests
    {
        readonly ServerFixture server;
        public NetworkFileTests(ServerFixture server) { this.server = server; }

        [Fact]
        public async Task VersionAndUrlInfoFilesComeFromTheSameServer()
        {
            Assert.Equal(server.BaseUrl, Network.BaseUrl);
            var version = (await Network.VersionDataGetAsync()).DeserializedObject;
            Assert.True(version.isValid());
            Assert.Equal(0, version.DataOfAndroid.emergency);

            var urls = (await Network.URLPostAsync()).DeserializedObject;
            Assert.True(urls.IsValid());
            // The terms URL handed out by the server points back at the same base URL.
            Assert.StartsWith(server.BaseUrl, urls.Terms);
        }
    }
}

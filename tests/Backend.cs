using System;
using Evtelio.Backend;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Starts the backend stand-in on a free loopback port and points the requests at it.
    /// </summary>
    public class BackendFixture : IDisposable
    {
        public BackendFixture()
        {
            Server = new BackendServer(BackendServer.FreePort());
            Server.Start();
            Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", Server.BaseUrl);
        }

        public BackendServer Server { get; private set; }


        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// The engine stand-in is one static scene, so the tests that use it run one after another.
    /// </summary>
    [CollectionDefinition("Scene")]
    public class SceneCollection : ICollectionFixture<BackendFixture>
    {
    }
}

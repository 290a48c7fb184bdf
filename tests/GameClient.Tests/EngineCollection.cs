using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// The engine stand-in and the game model are static: tests that use them run one at a time.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}

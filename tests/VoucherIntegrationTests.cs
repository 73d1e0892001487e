/*
 * Runs the two voucher test components in a freshly cleared scene, with no ServiceProxy, and fails
 * each fact unless its component reports a pass.
 */
using Tests.Integration.Voucher;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Sharing the Scene collection keeps xUnit from running these alongside the service tests over
    /// the same static engine state.
    /// </summary>
    [Collection("Scene")]
    public class VoucherIntegrationTests
    {
        public VoucherIntegrationTests() { TestScene.Clear(); }

        [Fact]
        public void GenerateNumbersTestPasses()
        {
            TestScene.RunIntegrationTest<GenerateNumbersTest>();
        }

        [Fact]
        public void GenerateCheckSumTestPasses()
        {
            TestScene.RunIntegrationTest<GenerateCheckSumTest>();
        }
    }
}

using Xunit;
namespace Syvotix.Tests { public class SmokeTests { [Fact] public void Builds() { Assert.True(true); } } }

using UnityEngine;
using Xunit;

public class SmokeTests : TestHost
{
    [Fact]
    public void FrameRuns() { Host.Frame(); Assert.Equal(1, Time.frameCount); }
}

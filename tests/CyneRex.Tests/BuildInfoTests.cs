using System;
using Global.Config;
using Xunit;

public class BuildInfoTests
{
    [Fact]
    public void BuildDateIsParsedAndBuildIdJoinsPipelineAndDate()
    {
        Assert.Equal(new DateTime(2025, 8, 12), BuildInfo.BuildDate);
        // The date part is month first, for example 08.12.2025 for 12 August 2025.
        Assert.Equal(BuildInfo.PipelineId + "." + BuildInfo.BuildDate.ToString("MM.dd.yyyy"), BuildInfo.BuildId);
    }
}

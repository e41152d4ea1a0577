using UnityEngine;
using Xunit;

public class CordyTests
{
    [Fact]
    public void StatusClampsChargeReportsTheRestAndCountsGearsAndTime()
    {
        Host.Reset();
        var status = new GameObject("robot").AddComponent<CordyStatus>();
        int charged = -9, discharged = -9, earned = 0;
        status.onCharge += n => charged = n;
        status.onDischarge += n => discharged = n;
        status.onEarnedGears += n => earned += n;

        status.chargeCount = 5;
        status.Charge(3);
        Assert.Equal((6, 2), (status.chargeCount, charged));
        status.chargeCount = 1;
        status.Discharge(3);
        Assert.Equal((0, -2), (status.chargeCount, discharged));
        status.Charge(4);
        Assert.Equal((4, 0), (status.chargeCount, charged));

        status.EarnGears(2);
        status.EarnGears(3);
        Assert.Equal((5, 5), (status.gearCount, earned));

        Host.Step(30);
        Assert.Equal(0.5f, status.playSeconds, 3);
    }
}

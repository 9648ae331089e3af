/*
 * Exercises the approval service as an office user (access type MU) against the in-process
 * backend. The first test lists the purchase orders and payment batches waiting for the user, then
 * accepts one order and rejects the batch, and each handled item must leave its list. The second
 * test checks that an action carrying an outdated timestamp is refused and leaves the list intact.
 */
using GalveBex.Data.Services.Authorizations;

namespace GalveBex.Tests;

public class ApprovalTests
{
    [Fact]
    public async Task ApprovalsAwaitingTheUserAreListedAndOneIsAccepted()
    {
        using var phone = new Phone();
        await phone.LogIn("OFF001", "MU");
        var approvals = phone.Get<IAuthService>();

        var orders = await approvals.GetPurchasingAuth();
        Assert.Equal(["PO5001", "PO5002"], orders.Select(o => o.OrderNumber));
        Assert.Equal(15400.00m, orders[0].OrdAmtExcl);
        var batch = Assert.Single(await approvals.GetPaymentBatchAuth());
        Assert.Equal("PB7001", batch.CRPYHID);

        var order = orders[0];
        // The key passed is the drill-down program and the item's ID joined by '&'. The item's
        // TimeStamp goes with it so the backend can tell whether the item changed after it was
        // read.
        Assert.Equal("Successfully processed Approval", await approvals.AcceptRejectAction(order.AcceptAction, $"{order.DrillDownPGM}&{order.ID}", order.TimeStamp));
        Assert.Equal(["PO5002"], (await approvals.GetPurchasingAuth()).Select(o => o.OrderNumber));
        // Batches are keyed by CRPYHID instead of ID, and a rejection removes the item just as an
        // acceptance does.
        Assert.Equal("Successfully processed Approval", await approvals.AcceptRejectAction(batch.RejectAction, $"{batch.DrillDownPGM}&{batch.CRPYHID}", batch.TimeStamp));
        Assert.Empty(await approvals.GetPaymentBatchAuth());
    }

    [Fact]
    public async Task AStaleTimestampIsRefused()
    {
        using var phone = new Phone();
        await phone.LogIn("OFF001", "MU");
        var approvals = phone.Get<IAuthService>();
        var order = (await approvals.GetPurchasingAuth())[1];

        // "0" stands for a timestamp that no longer matches. The refusal must name the program and
        // key, and both orders must remain.
        var refusal = await Assert.ThrowsAsync<Exception>(() => approvals.AcceptRejectAction(order.AcceptAction, $"{order.DrillDownPGM}&{order.ID}", "0"));

        Assert.Contains("PURP0010T&RFA08002000002 has changed since it was read", refusal.Message);
        Assert.Equal(2, (await approvals.GetPurchasingAuth()).Count);
    }
}

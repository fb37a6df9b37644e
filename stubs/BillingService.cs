// Stand-in for the app store's billing service. It answers unpaid; only a test's own call sets a
// product paid.
using System.Collections.Generic;

public static class BillingService
{
    static readonly HashSet<string> paid = new HashSet<string>();

    public static bool Purchase(string productId) => paid.Contains(productId);

    public static void SetPaidForTest(string productId, bool isPaid)
    {
        if (isPaid) paid.Add(productId); else paid.Remove(productId);
    }
}

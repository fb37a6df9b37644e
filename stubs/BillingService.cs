// Stand-in for the app store's billing service. It answers unpaid; only a test's own call sets it
// to answer paid.
public static class BillingService
{
    static bool paid;

    public static bool Purchase(string productId) => paid;

    public static void SetPaidForTest(bool isPaid) => paid = isPaid;
}

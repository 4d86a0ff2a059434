/// <summary>
/// Static callback slot IAPPlugin invokes after an unlock-all purchase is processed.
/// </summary>
public static class InAppResults
{
    public delegate void purchaseResult();
    public static purchaseResult OnUnlockAllCarsSuccess;
}

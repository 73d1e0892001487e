namespace Evtelio.Purchase
{
    public interface IPurchaseController
    {
    }
}

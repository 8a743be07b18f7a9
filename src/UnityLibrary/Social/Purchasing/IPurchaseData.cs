/*
 * Purchase record: product and transaction ids, receipt text and an int quantity.
 */
namespace UnityLibrary.Social.Purchasing
{
    public interface IPurchaseData
    {
        string ProductId { get; }
        string TransactionId { get; }
        string TransactionReceipt { get; }
        int Quantity { get; }
    }
}

/*
 * Store product description: id, title, description, a float price with currency code, and a
 * separate PriceData string.
 */
namespace UnityLibrary.Social.Purchasing
{
    public interface IProductData
    {
        string ProductId { get; }
        string Title { get; }
        string Description { get; }
        float Price { get; }
        string CurrencyCode { get; }
        string PriceData { get; }
    }
}

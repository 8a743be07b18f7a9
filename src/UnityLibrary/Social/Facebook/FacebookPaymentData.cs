/*
 * An immutable set of Facebook payment parameters built in a single constructor call.
 */
namespace UnityLibrary.Social.Facebook
{
    public sealed class FacebookPaymentData
    {
        /// <summary>
        /// These initializers are always overwritten, because the constructor assigns every field.
        /// </summary>
        public readonly string Product = string.Empty;

        public readonly string Action = "purchaseitem";

        public readonly int Quantity = 1;

        public readonly int? QuantityMin;

        public readonly int? QuantityMax;

        public readonly string RequestId;

        public readonly string PricepointId;

        public readonly string TestCurrency;

        /// <summary>
        /// Only product is required. For example, new FacebookPaymentData("x") stores Action
        /// "purchaseitem", Quantity 1 and nulls for the rest. A null product is stored as null.
        /// </summary>
        public FacebookPaymentData(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = default(int?), int? quantityMax = default(int?), string requestId = null, string pricepointId = null, string testCurrency = null)
        {
            Product = product;
            Action = action;
            Quantity = quantity;
            QuantityMin = quantityMin;
            QuantityMax = quantityMax;
            RequestId = requestId;
            PricepointId = pricepointId;
            TestCurrency = testCurrency;
        }
    }
}

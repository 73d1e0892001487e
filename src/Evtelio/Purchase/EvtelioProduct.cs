using UnityEngine.Purchasing;

namespace Evtelio.Purchase
{
    /// <summary>
    /// This class represets a IAP product to buy and contains all needed data.
    /// This data will be cached by <see cref="PurchaseManager"/> when initializing.
    /// </summary>
    public class EvtelioProduct
    {
        public EvtelioProduct(string id, string desc, string name, string formattedPrice, bool available, string receiptId)
        {
            Id = id;
            Description = desc;
            Name = name;
            FormattedPrice = formattedPrice;
            AvailableToPurchase = available;
            ReceiptId = receiptId;
        }

        /// <summary>
        /// Gets the store BundleId.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the store localized description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the store localized name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the store localized price formatted.
        /// </summary>
        public string FormattedPrice { get; private set; }

        /// <summary>
        /// Gets the store receipt ID, which might be <code>null</code>
        /// if we do not own the product.
        /// 
        /// To get a valid <see cref="ReceiptId"/> for a product 
        /// which must has <see cref="ProductType.NonConsumable"/>, 
        /// the user much playes the product at least one time.
        /// The <see cref="ReceiptId"/> will also be stored in userstorage (localfile) 
        /// and return also if not already bought and the app is restarted.
        /// </summary>
        public string ReceiptId { get; set; }

        /// <summary>
        /// Gets if we aleady bought the product.
        /// Only valid for <see cref="ProductType.NonConsumable"/> products.
        /// </summary>
        public bool HasReceipt { get { return !string.IsNullOrEmpty(ReceiptId); } }

        /// <summary>
        /// Gets if the product is available and purchaseable.
        /// </summary>
        public bool AvailableToPurchase { get; private set; }

        public static EvtelioProduct CreateFromUnityProduct(Product product)
        {
            if (product == null)
            {
                return null;
            }

            return new EvtelioProduct(product.definition.id, product.metadata.localizedDescription, product.metadata.localizedTitle, product.metadata.localizedPriceString, product.availableToPurchase, product.receipt);
        }

        public override string ToString()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            EvtelioProduct other = obj as EvtelioProduct;

            if (other == null)
            {
                return false;
            }

            return this.Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}

// Stand-in for Unity's in-app purchasing service (not rebuilt here): products as the store reports them.
namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ProductDefinition
	{
		public ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}

	// No store catalogue here: the price is 0 and the texts are empty.
	public class ProductMetadata
	{
		public decimal localizedPrice { get; }
		public string isoCurrencyCode { get; } = "";
		public string localizedPriceString { get; } = "";
		public string localizedTitle { get; } = "";
		public string localizedDescription { get; } = "";
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; private set; }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}

// Stand-in for Unity's in-app purchasing service (not rebuilt here): products as the store reports them.
namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
	}

	// No store catalogue here: the price is 0 and the texts are empty.
	public class ProductMetadata
	{
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; } = "";
		public string localizedPriceString { get; private set; } = "";
		public string localizedTitle { get; private set; } = "";
		public string localizedDescription { get; private set; } = "";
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

// Stand-in for Unity's in-app purchasing service (not rebuilt here): no billing; every purchase is answered as not paid unless a test pays the next one.
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		private static bool payNextPurchase;

		// Answers at once: initialized with every product given, or NoProductsAvailable when none is.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.definitions.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StoreController controller = new StoreController(listener, builder.definitions.Select(d => new Product(d)).ToArray());
			listener.OnInitialized(controller, controller);
		}

		// Stand-in only, for a test's own call: the next purchase is paid.
		public static void PayNextPurchase()
		{
			payNextPurchase = true;
		}

		internal static bool TakePayment()
		{
			bool paid = payNextPurchase;
			payNextPurchase = false;
			return paid;
		}
	}

	internal class StoreController : IStoreController, IExtensionProvider
	{
		private readonly IStoreListener listener;

		internal StoreController(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			this.products = new ProductCollection(products);
		}

		public ProductCollection products { get; private set; }

		// Answers at once: ProcessPurchase when paid, otherwise OnPurchaseFailed with PaymentDeclined.
		public void InitiatePurchase(string productId)
		{
			Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
			if (product == null)
			{
				listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (UnityPurchasing.TakePayment())
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			else
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
	}
}

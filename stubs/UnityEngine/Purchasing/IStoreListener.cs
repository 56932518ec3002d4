// Stand-in for Unity's in-app purchasing service (not rebuilt here): the listener and controller interfaces.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }

	/// <summary>
	/// Unity also offers Pending; this stub has only Complete.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}
}

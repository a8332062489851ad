/*
 * Start builds the purchasing configuration from the default product catalog and begins
 * initialisation. The controller and extensions arrive later through OnInitialized, so Buy and
 * RestorePurchases need initialisation to have succeeded first. Completed purchases return through
 * ProcessPurchase, which records no-ads in PlayerPrefs and hides the matching button and banner.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAP : MonoBehaviour, IStoreListener
{
	private IStoreController controller;
	private IExtensionProvider extensions;

	public const string PRODUCT_NOADS = "tag_noads";

	private void Start()
	{
		Debug.Log("UnityIAP.Init()");

		StandardPurchasingModule module = StandardPurchasingModule.Instance();

		ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();

		var builder = ConfigurationBuilder.Instance(module);
		IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);

		UnityPurchasing.Initialize(this, builder);

		// The object is kept across scene loads, so store callbacks still reach this listener
		// after the scene changes.
		DontDestroyOnLoad(gameObject);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("UnityIAP.OnInitialized(...)");

		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("UnityIAP.OnInitializeFailed(" + error + ")");
	}

	public void Buy(string productId)
	{
		Debug.Log("UnityIAP.BuyClicked(" + productId + ")");
		controller.InitiatePurchase(productId);
	}

	public void RestorePurchases()
	{
		Debug.Log("UnityIAP.RestorePurchases()");
		// What the store gives back arrives through ProcessPurchase.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("UnityIAP.RestoreTransactions(" + result + ")"));
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log("UnityIAP.OnPurchaseFailed(" + item + ", " + r + ")");
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var productId = e.purchasedProduct.definition.id;

		switch (productId)
		{
			case PRODUCT_NOADS:
				PlayerPrefs.SetInt("NoAds", 1);
				if (GameObject.Find("Button No Ads"))
					GameObject.Find("Button No Ads").SetActive(false);
				if (GameObject.Find("Unity Ad Manager"))
					GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().HideBanner();
				Debug.Log("IAPLog: NoAds Purchased successfully");
				break;
		}

		// Returning Complete tells the store the purchase is finished, including product ids that
		// no case matches.
		return PurchaseProcessingResult.Complete;
	}
}

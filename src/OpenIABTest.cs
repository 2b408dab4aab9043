/*
 * Runs in-app purchases for the game through the OpenIAB plugin and turns successful purchases
 * into coin or diamond grants. Start maps every product identifier to the iOS store and
 * initializes the plugin with the Google store as the only candidate. OnEnable and OnDisable
 * attach and detach the handlers for the plugin's static events. mPurchaseProduct starts a
 * purchase; its outcome comes back later through those handlers, which log it, keep the latest
 * status text in _label and, on success, consume the purchase and update GameInfo.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public class OpenIABTest : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, not Awake, so it is null until this component's first Start has run.
    /// </summary>
    public static OpenIABTest instance;
    public const string NO_ADS_ID = "com.ixtaza.games.ludo.parcheesi.removeads";
    public const string PRODUCT_1_ID = "com.ixtaza.games.ludo.parcheesi.coinpack1";
    public const string PRODUCT_2_ID = "com.ixtaza.games.ludo.parcheesi.coinpack2";
    public const string PRODUCT_3_ID = "com.ixtaza.games.ludo.parcheesi.coinpack3";
    public const string PRODUCT_4_ID = "com.ixtaza.games.ludo.parcheesi.coinpack4";
    public const string PRODUCT_5_ID = "com.ixtaza.games.ludo.parcheesi.coinpack5";
    public const string PRODUCT_6_ID = "com.ixtaza.games.ludo.parcheesi.coinpack6";
    public const string PRODUCT_7_ID = "com.ixtaza.games.ludo.parcheesi.coinpack7";
    public const string PRODUCT_8_ID = "com.ixtaza.games.ludo.parcheesi.coinpack8";
    public const string PRODUCT_9_ID = "com.ixtaza.games.ludo.parcheesi.coinpack9";
    public const string PRODUCT_10_ID = "com.ixtaza.games.ludo.parcheesi.coinpack9";
    public const string PRODUCT_11_ID = "com.ixtaza.games.ludo.parcheesi.coinpack9";
    public const string PRODUCT_12_ID = "com.ixtaza.games.ludo.parcheesi.coinpack9";
    private const string SKU = "sku";

    /// <summary>
    /// Set to true only by billingSupportedEvent.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// Holds the last non-null inventory from a successful query; a failed or null query leaves the
    /// previous value in place.
    /// </summary>
    private Inventory _inventory;

	// GUI Variables
	private const float X_OFFSET = 10.0f;
	private const float Y_OFFSET = 10.0f;
	private const int SMALL_SCREEN_SIZE = 800;
	private const int LARGE_FONT_SIZE = 34;
	private const int SMALL_FONT_SIZE = 24;
	private const int LARGE_WIDTH = 380;
	private const int SMALL_WIDTH = 160;
	private const int LARGE_HEIGHT = 100;
	private const int SMALL_HEIGHT = 40;

	private int _column;
	private int _row;
	/// <summary>
	/// Latest human-readable status, overwritten by each handler that sets it, so only the most
	/// recent result is kept.
	/// </summary>
	private string _label = string.Empty;

	/// <summary>
	/// Subscribing here and removing the same handlers in OnDisable keeps the static events from
	/// holding duplicate handlers across enable cycles, or handlers of a disabled component.
	/// </summary>
	void OnEnable() {
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	/// <summary>
	/// Must mirror OnEnable exactly; a handler left attached would still be called while this
	/// component is disabled.
	/// </summary>
	void OnDisable() {
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	// Use this for initialization
	void Awake () {
        Debug.Log("hackyhack: OpenIABTest awake()");
    }

    // Use this for initialization
    void Start () {
        Debug.Log("hackyhack: OpenIABTest start()");
        // Other scripts can reach this component through instance from this point on.
        instance = this;

        // Map SKUs
        OpenIAB.mapSku(NO_ADS_ID, OpenIAB_iOS.STORE, NO_ADS_ID);
        // Each product identifier is mapped to the same identifier for the iOS store, so one set
        // of constants serves both platforms.
        OpenIAB.mapSku(PRODUCT_1_ID, OpenIAB_iOS.STORE, PRODUCT_1_ID);
        OpenIAB.mapSku(PRODUCT_2_ID, OpenIAB_iOS.STORE, PRODUCT_2_ID);
        OpenIAB.mapSku(PRODUCT_3_ID, OpenIAB_iOS.STORE, PRODUCT_3_ID);
        OpenIAB.mapSku(PRODUCT_4_ID, OpenIAB_iOS.STORE, PRODUCT_4_ID);
        OpenIAB.mapSku(PRODUCT_5_ID, OpenIAB_iOS.STORE, PRODUCT_5_ID);
        OpenIAB.mapSku(PRODUCT_6_ID, OpenIAB_iOS.STORE, PRODUCT_6_ID);
        OpenIAB.mapSku(PRODUCT_7_ID, OpenIAB_iOS.STORE, PRODUCT_7_ID);
        OpenIAB.mapSku(PRODUCT_8_ID, OpenIAB_iOS.STORE, PRODUCT_8_ID);
        OpenIAB.mapSku(PRODUCT_9_ID, OpenIAB_iOS.STORE, PRODUCT_9_ID);
        OpenIAB.mapSku(PRODUCT_10_ID, OpenIAB_iOS.STORE, PRODUCT_10_ID);
        OpenIAB.mapSku(PRODUCT_11_ID, OpenIAB_iOS.STORE, PRODUCT_11_ID);
        OpenIAB.mapSku(PRODUCT_12_ID, OpenIAB_iOS.STORE, PRODUCT_12_ID);


        // Init OpenIAB
        const string mKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        // Timeouts are in milliseconds: 20000 gives the inventory check 20 seconds and 10000 gives
        // store discovery 10 seconds.
        var options = new Options();
        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;
        // With checkInventory off, init does not query inventory, so the queryInventory handlers
        // fire only if a query is started elsewhere.
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
        // Preferred and available lists both name only the Google store, so that is the only store
        // the plugin can pick on Android.
        options.prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE };
        // The key string is sent to the plugin under the Google store's name.
        options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, mKey } };
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        // Must come after all mapSku calls so the mappings are in place when the plugin starts.
        OpenIAB.init(options);

    }

    /// <summary>
    /// Returns at once; success or failure arrives asynchronously through purchaseSucceededEvent or
    /// purchaseFailedEvent. An empty string is passed as the second argument.
    /// </summary>
    public void mPurchaseProduct(string productIdentifier) {
        Debug.Log("hackyhack: buy - click IAP");
        OpenIAB.purchaseProduct (productIdentifier, string.Empty);
	}

    private void billingSupportedEvent() {
        _isInitialized = true;
        Debug.Log("billingSupportedEvent");
    }

    private void billingNotSupportedEvent(string error) {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(Inventory inventory) {
        Debug.Log ("queryInventorySucceededEvent: " + inventory);
        // A null inventory is ignored, keeping the earlier _label and _inventory.
        if (inventory != null) {
            _label = inventory.ToString ();
            _inventory = inventory;
        }
    }

    private void queryInventoryFailedEvent(string error) {
        Debug.Log( "queryInventoryFailedEvent: " + error );
        _label = error;
    }

    private void purchaseSucceededEvent(Purchase purchase) {
        Debug.Log("hackyhack: Purchase is successful - " + purchase.Sku);
        // The purchase is consumed before the reward is granted; the consume result arrives
        // separately through the consumePurchase handlers.
        OpenIAB.consumeProduct(purchase);

        // SKUs are compared in order and the first match decides the reward: packs 1 to 6 add
        // coins through GameInfo.UpdateCoins, the later packs add diamonds through
        // GameInfo.UpdateDiamond. A SKU that matches no branch, such as NO_ADS_ID, gets no grant
        // here, only the log and label.
        if (purchase.Sku == PRODUCT_1_ID) {
            GameInfo.UpdateCoins(4500);
        } else if (purchase.Sku == PRODUCT_2_ID) {
            GameInfo.UpdateCoins(30000);
        } else if (purchase.Sku == PRODUCT_3_ID) {
            GameInfo.UpdateCoins(200000);
        } else if (purchase.Sku == PRODUCT_4_ID) {
            GameInfo.UpdateCoins(500000);
        } else if (purchase.Sku == PRODUCT_5_ID) {
            GameInfo.UpdateCoins(2000000);
        } else if (purchase.Sku == PRODUCT_6_ID) {
            GameInfo.UpdateCoins(10000000);
        } else if (purchase.Sku == PRODUCT_7_ID) {
            GameInfo.UpdateDiamond(100);
        } else if (purchase.Sku == PRODUCT_8_ID) {
            GameInfo.UpdateDiamond(1000);
        } else if (purchase.Sku == PRODUCT_9_ID) {
            GameInfo.UpdateDiamond(3000);
        } else if (purchase.Sku == PRODUCT_10_ID) {
            GameInfo.UpdateDiamond(12000);
        } else if (purchase.Sku == PRODUCT_11_ID) {
            GameInfo.UpdateDiamond(30000);
        } else if (purchase.Sku == PRODUCT_12_ID) {
            GameInfo.UpdateDiamond(100000);
        }
        Debug.Log ("purchaseSucceededEvent: " + purchase);
        _label = "PURCHASED:" + purchase.ToString ();
    }

    /// <summary>
    /// errorCode is received but only errorMessage is logged and shown.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage) {
        Debug.Log( "purchaseFailedEvent: " + errorMessage );
        _label = "Purchase Failed: " + errorMessage;
    }

    private void consumePurchaseSucceededEvent(Purchase purchase) {
        Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
        _label = "CONSUMED: " + purchase.ToString();
    }

    private void consumePurchaseFailedEvent(string error) {
        Debug.Log( "consumePurchaseFailedEvent: " + error );
        _label = "Consume Failed: " + error;
    }
}

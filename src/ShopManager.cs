/*
 * Keeps the persistent product catalogue and turns store results into granted goods. Awake makes
 * one instance survive scene loads, adds the Google and internal shops, loads the cached or
 * bundled catalogue and asks the server for updates. Each load is cached in PlayerPrefs and handed
 * to the Google shop for price lookup. Purchase picks a shop by whether the product has an
 * external price, and the shops' events feed back into OnPurchaseCompleted, OnPurchaseFailed and
 * OnPurchaseCancel. A restore is tracked by markRestorePurchase, whileRestore and a 13-second
 * coroutine, and CheckRestorePurchase shows one result popup per restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;


public class ShopManager: MonoBehaviour
{
    public delegate void ProductPurchasedAction( Product product );
    /// <summary>
    /// Raised with the product when a purchase is started and again after it completes.
    /// </summary>
    public static event ProductPurchasedAction OnProductNameChanged;
    public const string METHOD_SHOP = "shop";
    /// <summary>
    /// PlayerPrefs key whose presence marks that the first-purchase analytics event has already
    /// fired.
    /// </summary>
    private const string _firstPurchaseKey = "FirstIAPConfirmed";
    private static ShopManager _instance = null;
    public TextAsset config;
    public AnaliticsEventTrigger purchaseInitiatedAnalyticsTrigger;
    public AnaliticsEventTrigger purchaseAnalyticsTrigger;
    public AnaliticsEventTrigger firstPurchaseAnalyticsTrigger;
    public List<EventDelegate> productsLoadedEvent = new List<EventDelegate>();

    public GameObject congratPopup;

    /// <summary>
    /// When true, a purchase whose validation request errors is reported as failed instead of being
    /// granted locally by ShopGoogle.
    /// </summary>
    public bool verifyPurchaseByServer = true;
    [HideInInspector]
    public bool isWaitingResponse = false;
    /// <summary>
    /// Last origin reported by IAPOriginTrigger, sent with every business analytics event.
    /// </summary>
    string _iapOrigin = string.Empty;

    ShopBase shop;
    ShopInternal shopInternal;
    ProductsCache currentInventory;

    /// <summary>
    /// One-shot flag set by the OnMiniStoreFromPowerUpBtn message and consumed by the next
    /// congratulation popup.
    /// </summary>
    bool unpauseAfterCongrat = false;
    /// <summary>
    /// Set true by a normal Purchase and false by RestorePurchase; congratulation popups need it
    /// true.
    /// </summary>
    bool purchaseProduct = false;
    Coroutine coroutine = null;
    /// <summary>
    /// True while a restore awaits its outcome; CheckRestorePurchase clears it, so the result popup
    /// is shown once per restore.
    /// </summary>
    bool markRestorePurchase = false;
    /// <summary>
    /// Set by the shop's restore event; lets a timeout be reported as "no item" instead of "time
    /// out".
    /// </summary>
    bool restorePurchaseFinish = false;
    private enum RestoreSate{
        Fail,
        Succeded,
        Cancel,
        NoItem,
        TimeOut
    }

    public static ShopManager Instance
    {
        get{
            // On first access this creates a hosting GameObject; AddComponent runs Awake at once,
            // which claims _instance, makes the object persistent and adds the shops.
            if (_instance == null) 
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<ShopManager>();
            }
            return _instance;
        }
    }

    public bool MarkRestorePurchase {
        get
        {
            return markRestorePurchase;
        }
    }

    void Awake()
    {        
        if (_instance == null) 
        {
            _instance = this;
            gameObject.name = GetType().ToString();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second copy disables itself before being destroyed, so its OnEnable does not
            // subscribe while shop is unassigned.
            enabled = false;
            Destroy(gameObject);
            return;
        }

        // Adding ShopGoogle starts billing through its OnEnable; LoadCache then verifies the
        // cached products, and FetchProducts asks the server for newer ones.
        shop = gameObject.AddComponent<ShopGoogle>();
        shopInternal = gameObject.AddComponent<ShopInternal>();

        LoadCache();
        FetchProducts();
    }

    void IAPOriginTriggered(string origin)
    {
        _iapOrigin = origin;
    }

    void OnEnable()
    {
        // Subscribes to shop and shopInternal, so it relies on Awake having created them first.
        Messenger.AddListener("OnMiniStoreFromPowerUpBtn", SetUnpauseAfterCongrat);
        shop.purchaseCompleteEvent += OnPurchaseCompleted;
        shopInternal.purchaseCompleteEvent += OnPurchaseCompleted;

        shop.purchaseCancelEvent += OnPurchaseCancel;

        shop.purchaseRestoreEvent += OnrestorePurchaseFinish;
        shop.purchaseFailEvent += OnPurchaseFailed;
        shopInternal.purchaseFailEvent += OnPurchaseFailed;

        IAPOriginTrigger.OnIAPOriginTriggered += IAPOriginTriggered;
        Messenger.AddListener("OnProductsVerified", ProductsVerified);
    }



    void OnDisable()
    {
        Messenger.RemoveListener("OnProductsVerified", ProductsVerified);
        Messenger.RemoveListener("OnMiniStoreFromPowerUpBtn", SetUnpauseAfterCongrat);
        if (shop != null) 
        {
            shop.purchaseCompleteEvent -= OnPurchaseCompleted;
            shop.purchaseFailEvent -= OnPurchaseFailed;
            shop.purchaseCancelEvent -= OnPurchaseCancel;
            shop.purchaseRestoreEvent -= OnrestorePurchaseFinish;
        }

        if (shopInternal != null) 
        {
            shopInternal.purchaseCompleteEvent -= OnPurchaseCompleted;
            shopInternal.purchaseFailEvent -= OnPurchaseFailed;
        }

        IAPOriginTrigger.OnIAPOriginTriggered -= IAPOriginTriggered;
    }

    void Load(ShopResponse response)
    {
        currentInventory.lastUpdate = response.time;
        currentInventory.SetProducts(response.products);
        OnProductsLoaded(true);
    }

    void LoadCache()
    {
        // Source order: the JSON cached in PlayerPrefs, then the config asset, then an empty
        // product list.
        string cachedData = PlayerPrefsExt.GetString("inventory_cached");
        if (!string.IsNullOrEmpty(cachedData))
        {
            currentInventory = cachedData.toObject<ProductsCache>();
        }
        else
        {
            if (config != null)
            {
                currentInventory = config.text.toObject<ProductsCache>();
            }
            else
            {
                currentInventory = new ProductsCache { products = new Product[0] };
            }
        }

        OnProductsLoaded(false);
    }

    void OnProductsLoaded(bool effect)
    {
        // Writes the whole inventory back to the cache and re-queries store prices, so every load
        // or server update is saved and verified.
        PlayerPrefsExt.SetString("inventory_cached", MiniJSON.jsonEncode(currentInventory));
        PlayerPrefsExt.Save();

        if (shop != null)
        {
            shop.VerifyProducts(currentInventory.products);
        }

        if (EventDelegate.IsValid(productsLoadedEvent))
        {
            EventDelegate.Execute(productsLoadedEvent);
        }
    }

    public void FetchProducts()
    {
        Request request = NetworkController.Instance.CreateRequest();
        // Sends the cached lastUpdate so the server can answer CODE_NOTMODIFIED when nothing
        // changed.
        request.AddField("z", currentInventory.lastUpdate);
        NetworkController.Instance.GenericSend<ShopResponse>(request, NetworkController.BASE_URL + METHOD_SHOP,
            OnGetProducts);
    }

    void OnGetProducts(ShopResponse response)
    {
        string msg = string.Empty;
        // OK replaces the product list, NOTMODIFIED keeps the cache, and any other code only logs
        // the message.
        switch (response.code)
        {
            case Response.CODE_OK:
                LoadShop(response, ref msg);
                break;
            case Response.CODE_NOTMODIFIED:
                break;
            case Response.CODE_AUTHREQUIRED:
            case Response.CODE_ERROR:
            default:
                Debug.LogError(response.message);
                break;
        }

        if (!string.IsNullOrEmpty(msg))
        {
            Messenger.Broadcast<string, int>("ShowMessage", msg, response.error_code);
        }
    }


    public void RestorePurchase()
    {
        if(!DeviceUtils.IsNetworkReachable){
           PopupStack.Instance.ShowMessage(Localization.Get("const_error_noAccess"));
           return;
       }

        // Stops any earlier timer, marks a restore in progress and asks the store for owned items;
        // WhilePurchaseRestore ends the restore after 13 seconds if no other outcome reports
        // first.
        if(coroutine != null){
            StopCoroutine(coroutine);
        }
        markRestorePurchase = true;
        purchaseProduct = false;
        shop.RestoreCompleatedPurchase();
        coroutine = StartCoroutine(WhilePurchaseRestore());
    }

    public void Purchase(Product item)
    {
        if(item == null){
            PopupStack.Instance.ShowError("Undefined product");
            return;
        }
        
        if(OnProductNameChanged != null)
            OnProductNameChanged(item);

        purchaseInitiatedAnalyticsTrigger.TriggerEvent();

        // External products go to the Google shop, which needs a price_currency that only a
        // successful inventory query fills in; products without an external price go to
        // ShopInternal.
        if (item.externalPrice != null)
        {
            if(shop != null){
                if(!string.IsNullOrEmpty(item.price_currency)){
                    purchaseProduct = true;
                    shop.Purchase(item);
                }else{
                    PopupStack.Instance.ShowError("error_noAccess", BroadcastFail);
                }
            }else{
                PopupStack.Instance.ShowError("error_noPlatformShop", BroadcastFail);
            }
           
        }
        else
        {
            if (shopInternal != null)
            {
                purchaseProduct = true;
                shopInternal.Purchase(item, false);
            }
            else
            {
                PopupStack.Instance.ShowError("error_noInternalShop", BroadcastFail);
            }
        }
    }

    void LoadShop(ShopResponse response, ref string msg)
    {
        Load(response);
    }

    public Product Find(string sku)
    {
        return Array.Find(currentInventory.products, p => p.sku == sku);
    }

    public Product FindByExternalSKU(string sku)
    {
        // Matches on the store SKU, skipping products without an external price.
        return Array.Find(currentInventory.products, p => p.externalPrice != null && p.externalPrice.sku == sku);
    }

    public Product[] GetCurrentProducts()
    {
        return currentInventory.products;
    }

    public List<Product> GetProductsByCategory(string category)
    {
        // The inventory array is copied into a list before filtering, so the cached array is left
        // as is.
        List<Product> products = new List<Product>(currentInventory.products);
        return products.FindAll(p => p.categories.Contains(category));
    }

    void OnShowCongratulationPopup(bool withJuice, Product p)
    {     
        // If the mini store popup is on top, it is closed before the congratulation popup opens.
        if (PopupStack.CurrentPopup != null && PopupStack.CurrentPopup.name == "NewMiniStore(Clone)")
            PopupStack.Instance.ClosePopup();

        GameObject p_congrat = NGUITools.AddChild(PopupStack.Instance.UIRoot, congratPopup);
        CongratulationsPopup s_congrat = p_congrat.GetComponent<CongratulationsPopup>();
        s_congrat.Init(withJuice, p);
        s_congrat.SetOnCancel(unpauseAfterCongrat);
        unpauseAfterCongrat = false;

        PopupStack.Instance.OpenPopup(p_congrat);
    }


    void OnPurchaseCompleted(string sku)
    {   
        // Grants each item of the product. Juice is added and saved, lives are added, and noads
        // sets qty to 1, records NoAdsBought and broadcasts PurchaseNoAdsComplete. A popup appears
        // per juice, life or noads item only for a normal purchase, not during a restore.
        Product p = Find(sku);
        foreach (Item item in p.items)
        {
            bool doubleJuice = false;
            if (item.sku == "juice")
            {
                Inventory.Instance.AddJuice(item.quantity);
                PlayerPrefsExt.SetInt("Juice", Inventory.Instance.Juice);
                PlayerPrefsExt.Save();
                doubleJuice = true;
                if(!markRestorePurchase){
                    if(purchaseProduct)
                        OnShowCongratulationPopup(doubleJuice, p);
                }
            }
            else if (item.sku == "life")
            {
                LivesController.Instance.AddLives(item.quantity);
                doubleJuice = false;

                if(!markRestorePurchase){
                    if(purchaseProduct)
                        OnShowCongratulationPopup(doubleJuice, p);
                }
            }
            else if(item.sku == "noads")
            {
                doubleJuice = true;
                p.qty = 1;
                if(!markRestorePurchase){
                    if(purchaseProduct)
                        OnShowCongratulationPopup(doubleJuice, p);
                }
                // The first no-ads grant during a restore reports success; CheckSomeRestore does
                // nothing when no restore timer is running.
                if(PlayerPrefsExt.GetInt("NoAdsBought")==0)
                    CheckSomeRestore();
                
                PlayerPrefsExt.SetInt("NoAdsBought", 1);
                PlayerPrefsExt.Save();
                Messenger.Broadcast("PurchaseNoAdsComplete");
            }
            // Price is sent in hundredths: an external quantity of 2.5 gives 250, and products
            // without an external price send 0.
            AnaliticsManager.Instance.LogGA_BusinessEvent(item.sku + "_" + item.quantity,p.price_currency, p.externalPrice != null ? (int)(p.externalPrice.quantity * 100) : 0, _iapOrigin);
        }

        // The cache is rewritten because grants such as the noads qty change products held in
        // currentInventory.
        PlayerPrefsExt.SetString("inventory_cached", MiniJSON.jsonEncode(currentInventory));
        PlayerPrefsExt.SetInt("PurchaseCompleted", 1);
        PlayerPrefsExt.Save();

        if (OnProductNameChanged != null)
            OnProductNameChanged(p);

        // Fires the first-purchase analytics event once, until the PlayerPrefs key is removed.
        if (!PlayerPrefsExt.HasKey(_firstPurchaseKey))
        {
            firstPurchaseAnalyticsTrigger.TriggerEvent();
            PlayerPrefsExt.SetInt(_firstPurchaseKey, 1);
            PlayerPrefsExt.Save();
        }
        // If a restore is still running here, no success was reported for this product, so the
        // restore ends as "no item".
        CheckSomeRestore(finish: true);
        purchaseAnalyticsTrigger.TriggerEvent();
        isWaitingResponse = false;
        Messenger.Broadcast("OnPurchaseCompleted");
    }

    public void SetUnpauseAfterCongrat()
    {
        unpauseAfterCongrat = true;
    }

    void OnPurchaseFailed(string error_code)
    {
        BroadcastFail();
        // Code "7" starts a restore instead; any other code ends a running restore as failed.
        if(error_code == "7"){
            RestorePurchase();
        }else{
            CheckRestorePurchase(RestoreSate.Fail);
        }   
    }

    void BroadcastFail()
    {
        isWaitingResponse = false;
        Messenger.Broadcast("OnPurchaseFailed");
    }

    bool whileRestore = false;

    public bool isConsumable(Product p){
        // Any SKU containing "noads" is non-consumable; every other product counts as consumable.
        if(p.sku.Contains("noads")){
            return false;
        }else{
            return true;
        }
    }

    public void CheckSomeRestore(bool finish = false){
        // Acts only while the restore timer runs: finish reports "no item", otherwise "succeeded".
        // Either way whileRestore is cleared, so later calls do nothing.
        if(finish==true && whileRestore){
            whileRestore = false;
            CheckRestorePurchase(RestoreSate.NoItem);
            return;
        }
        if(whileRestore){
            whileRestore = false;
            CheckRestorePurchase(RestoreSate.Succeded);
        }
    }

    private void ProductsVerified()
    {
    }


   

    void CheckRestorePurchase(RestoreSate restoreState = RestoreSate.NoItem){
        // Returns at once unless a restore is marked, so each restore stops its timer, shows one
        // result popup and broadcasts OnRestoreActionCompleted once.
        if(!markRestorePurchase)
            return;
        markRestorePurchase = false;
        if(coroutine != null){
            StopCoroutine(coroutine);
        }
        UnityEngine.Debug.LogWarning("CheckRestorePurchase restoreState: " + restoreState );
        if(restoreState == RestoreSate.Succeded){
            PopupStack.Instance.ShowError("const_all_purchase_restore_succeded");
        }else if(restoreState == RestoreSate.NoItem){
            PopupStack.Instance.ShowError("const_all_purchase_no_item");
        }else if(restoreState == RestoreSate.Fail ){
            PopupStack.Instance.ShowError("const_all_purchase_fail");
        }else if(restoreState == RestoreSate.Cancel){
            PopupStack.Instance.ShowError("const_all_purchase_cancel");
        }
        else if(restoreState == RestoreSate.TimeOut){
            // A restore event received before the timeout means the store answered, so it is
            // reported as "no item".
            if(restorePurchaseFinish){
                PopupStack.Instance.ShowError("const_all_purchase_no_item");
            }else{
                PopupStack.Instance.ShowError("const_all_purchase_time_out");
            }
            
        }
        Messenger.Broadcast("OnRestoreActionCompleted");
        restorePurchaseFinish = false;
    }


    /// <summary>
    /// Waits 13 seconds by default; reporting TimeOut does nothing if another outcome already ended
    /// the restore.
    /// </summary>
    IEnumerator WhilePurchaseRestore(float time = 13f){
        whileRestore = true;
        yield return new WaitForSeconds(time);
        UnityEngine.Debug.LogWarning("WhilePurchaseRestore time OUT" );
        CheckRestorePurchase(RestoreSate.TimeOut);
        whileRestore = false;

    }


    void OnrestorePurchaseFinish(string state){
        restorePurchaseFinish = true;
    }

    void OnPurchaseCancel(string sku)
    {
        isWaitingResponse = false;
        Messenger.Broadcast("OnPurchaseCancel");

        CheckRestorePurchase(RestoreSate.Cancel);
    }


    public void AutoConsumeTransactin(bool activate){
        shop.AutoConsumeTransAct(activate);
    }

    public void OnSuccededEventFire(){
        // Completes the "remove_ads" product as if the store had reported success.
        OnPurchaseCompleted("remove_ads");
        Debug.LogWarning("OnSuccededEventFire");
    }

    public void OnFailedEventFire(){
        // Any code other than "7" takes the plain failure path.
        OnPurchaseFailed("s");
        Debug.LogWarning("OnFailedEventFire");
    }

}

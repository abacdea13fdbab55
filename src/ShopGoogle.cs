/*
 * Connects Google Play billing to the ShopBase purchase events. OnEnable subscribes to the
 * GoogleIABManager events and starts billing. Once billing is supported, an inventory query over
 * the SKUs stored by VerifyProducts fills in each matching Product's currency, price and title,
 * then broadcasts OnProductsVerified. Purchases and restored purchases are validated by posting
 * their signed data to shop/google/validate, then routed to consumable or non-consumable handlers
 * that raise purchaseCompleteEvent. If the validation request errors, verifyPurchaseByServer
 * decides between reporting failure and granting the purchase locally.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ShopGoogle : ShopBase 
{

    public const string METHOD_GOOGLEVERIFY = "shop/google/validate";
    /// <summary>
    /// Static, so it is shared by every ShopGoogle instance; the billing supported and not
    /// supported callbacks set it, and it is read before each inventory query.
    /// </summary>
    private static bool GPbillingSupported = false;
    /// <summary>
    /// Set by RestoreCompleatedPurchase and cleared after the next inventory result, so only that
    /// one query re-sends owned purchases to validation.
    /// </summary>
    bool forceProductRestore = false;
    private string[] skus;
    /// <summary>
    /// Set when VerifyProducts itself starts the query, so a later billing-supported callback does
    /// not query the same SKUs again.
    /// </summary>
    private bool isVarified = false;

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable; the manager GameObject is
    /// created before init is called.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        // Start the service
        new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();

        // Public key is the Base64 encoded RSA public key as given in the Developer Console
        string base64EncodedPublicKey = 
            "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        // Start the service
        GoogleIAB.init( base64EncodedPublicKey );
    }
    
    void OnDisable() {
        //Don't forget to unsubscribe
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

        // Unbind
        GoogleIAB.unbindService();
    }
    
    private void billingSupportedEvent() {
        GPbillingSupported = true;
        // Queries here only when VerifyProducts ran before billing support was known; if it ran
        // afterwards, it already queried and set isVarified.
        if(!isVarified && skus.Length>0){
            GoogleIAB.queryInventory(skus);
        }
    }
    
    private void billingNotSupportedEvent( string error ) {
        GPbillingSupported = false;
    }
    
    private void purchaseSucceededEvent( GooglePurchase purchase ) {
        purchaseSucceededEvent(purchase, true);
    }
    
    /// <summary>
    /// Sends the purchase JSON and signature, with the user token, to the validation endpoint.
    /// Products that isConsumable accepts go to OnPurchase, which consumes them after a 200. Other
    /// products, and purchases whose id matches no product, go to OnPurchaseNonConsume. The error
    /// callback either reports failure or, when verifyPurchaseByServer is off, completes the
    /// purchase locally.
    /// </summary>
    private void purchaseSucceededEvent( GooglePurchase purchase , bool callEvent) {
        Request request = NetworkController.Instance.CreateRequest();
        request.UseToken();
        request.AddField("signedData", purchase.originalJson);
        request.AddField("signature", purchase.signature);
        Product product = ShopManager.Instance.FindByExternalSKU(purchase.productId);
        if(product != null && ShopManager.Instance.isConsumable(product)){
            NetworkController.Instance.GenericSend<ShopPurchaseResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLEVERIFY,
               OnPurchase, ()=>{
                   if(ShopManager.Instance.verifyPurchaseByServer){
                       OnVerificationUnavailable();
                   }else{
                       OnPurchaseWithoutServer(purchase, product);
                   }
               });
        }else{
            NetworkController.Instance.GenericSend<ShopPurchaseResponse>(request, NetworkController.BASE_URL + METHOD_GOOGLEVERIFY,
               OnPurchaseNonConsume, ()=>{
                   if(ShopManager.Instance.verifyPurchaseByServer){
                       OnVerificationUnavailable();
                   }else{
                       OnPurchaseNonConsumeWithoutServer(product);
                   }
               });
        }
    }

    // The purchase is left unconsumed so that it can be verified again on a later restore.
    private void OnVerificationUnavailable() {
        // Raises the fail event with an empty code, so ShopManager treats it as a plain failure
        // rather than a restore trigger.
        PopupStack.Instance.ShowMessage(Localization.Get("const_transaction_not_valid") );
        purchaseFailEvent(string.Empty);
    }
    
    /// <summary>
    /// The int code is passed on as a string; ShopManager.OnPurchaseFailed starts a restore for
    /// code "7" and otherwise reports a failed restore.
    /// </summary>
    private void purchaseFailedEvent( string error , int error_code ) {
        fireBussinesEvent = false;
        purchaseFailEvent(error_code.ToString());
    }
    
    private void queryInventorySucceededEvent( List<GooglePurchase> purchases , List<GoogleSkuInfo> catalogue) {
        if(forceProductRestore){
            // During a restore, each owned purchase goes through the same validation path as a
            // fresh purchase.
            purchases.ForEach(obj => purchaseSucceededEvent(obj));
        }
        forceProductRestore = false;

        if(catalogue != null && catalogue.Count > 0)
        {
            for (int i = 0; i < catalogue.Count; i++)
            {
                if(catalogue[i] != null)
                {
                    Product product = ShopManager.Instance.FindByExternalSKU(catalogue[i].productId);
                    if(product != null){
                        product.price_currency = catalogue[i].priceCurrencyCode;
                        // Converts micros to units: 990000 micros gives 0.99.
                        product.externalPrice.quantity = (float) (catalogue[i].priceAmountMicros/1000000.0);
                        // Keeps the text before the first "(": for example, "Gem Pack (My Game)"
                        // becomes "Gem Pack " with the trailing space kept.
                        product.externalTitle  = catalogue[i].title.Substring(0, catalogue[i].title.IndexOf("("));
                    }
                }
            }
        }
        // Broadcast after every successful query, whether or not any product matched.
        Messenger.Broadcast("OnProductsVerified");
    }


    public override void Purchase(Product item)
    {
        base.Purchase(item);
        fireBussinesEvent = true;
        // Buys by the external SKU; the result arrives later through purchaseSucceededEvent or
        // purchaseFailedEvent.
        GoogleIAB.purchaseProduct(item.externalPrice.sku);
    }

    public override void VerifyProducts(Product[] items)
    {
        base.VerifyProducts(items);
        List<string> _skus = new List<string>();
        foreach (Product item in items)
        {
            // Collects the SKUs each product reports; the array is kept for later queries,
            // including restores.
            _skus.AddRange(item.GetItemsSKU());
            
        }
        skus = _skus.ToArray();
        if(GPbillingSupported)
        {
            isVarified = true;
            GoogleIAB.queryInventory(skus);
        }
    }

    public void OnPurchase(ShopPurchaseResponse response)
    {
        if (response.code == 200)
        {
            Product product = ShopManager.Instance.Find(response.sku);
            // The no-ads product is validated but not consumed here, so it stays owned and can be
            // restored; completion is reported either way.
            if(product != null && response.sku != GameSettings.Instance.noAdsSku){
                GoogleIAB.consumeProduct(response.externalSku);
            }
     
            purchaseCompleteEvent(response.sku);
        }
        else
        {
            // A non-200 response only shows the message; no completion is reported.
            PopupStack.Instance.ShowMessage(Localization.Get("const_transaction_not_valid") );
        }
        
    }

    public void OnPurchaseWithoutServer(GooglePurchase purchase, Product p)
    {
        // Without a server response, the purchase is consumed by its Google product id instead of
        // a response's externalSku.
        GoogleIAB.consumeProduct(purchase.productId);

        purchaseCompleteEvent(p.sku);
    }

    public void OnPurchaseNonConsume(ShopPurchaseResponse response)
    {
        if (response.code == 200)
        {
            purchaseCompleteEvent(response.sku);
        }
        else
        {
            PopupStack.Instance.ShowMessage(Localization.Get("const_transaction_not_valid") );
        }
    }

    public void OnPurchaseNonConsumeWithoutServer(Product p)
    {
        purchaseCompleteEvent(p.sku);
    }



    public override void RestoreCompleatedPurchase(){
        // When billing is unsupported nothing is queried, and ShopManager's restore timer later
        // reports a timeout.
        if(GPbillingSupported)
        {
            fireBussinesEvent = false;
            forceProductRestore = true;
            GoogleIAB.queryInventory(skus);
        }
    }
}

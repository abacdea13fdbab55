/*
 * Base component for store backends. Subclasses override the empty virtual purchase, verify,
 * restore and transaction methods and report outcomes per sku through the Callback fields.
 * SkuSuffix returns ".test" unless overridden.
 */
using UnityEngine;

public class ShopBase : MonoBehaviour {
	public const string METHOD_PURCHASE = "shop/purchase";

	public delegate void Callback(string sku);

	public virtual string SkuSuffix {
		get {
			return ".test";
		}
	}

	public bool fireBussinesEvent = false;

	public Callback purchaseCompleteEvent;	
	public Callback purchaseFailEvent;	
	public Callback purchaseCancelEvent;	
	public Callback purchaseRestoreEvent;

	#region abstract shop
	public virtual void Purchase(Product item) {
	}

	public virtual void VerifyProducts(Product[] items) {		
	}

	public virtual void RestoreCompleatedPurchase(){
	}

	public virtual void AutoConsumeTransAct(bool activate){
	}

	public virtual void ComleteAllTransAction() {
	} 
	#endregion
}

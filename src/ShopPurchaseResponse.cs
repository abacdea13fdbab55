/// <summary>
/// Reads a purchase reply: base Response fields first, then sku "s", external sku "ex" and
/// transaction id "i", each only when present.
/// </summary>
public class ShopPurchaseResponse : Response{
	public string sku;
	public string externalSku;
	public string transactionId;

	public ShopPurchaseResponse() : base() {
		
	}
	public ShopPurchaseResponse(System.Collections.Hashtable ht) : base(ht) {}

	public override void FromJson (System.Collections.Hashtable json)
	{
		base.FromJson (json);
		if( json.Contains("s")) {
			sku = (string)json[ "s"];
		}
		if( json.Contains("ex")) {
			externalSku = (string)json[ "ex"];
		}
		if( json.Contains("i")) {
			transactionId = (string)json[ "i"];
		}
	}
}

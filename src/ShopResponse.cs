/// <summary>
/// Reads a catalog reply after base parsing: "d" becomes the Product array and "z" an integer time,
/// and either is left unset when missing.
/// </summary>
public class ShopResponse : Response {
	public Product[] products;
	public int time;
	
	public ShopResponse() : base() {
		
	}
	public ShopResponse(System.Collections.Hashtable ht) : base(ht) {}

	public override void FromJson (System.Collections.Hashtable json)
	{
		base.FromJson (json);
		if (json.Contains ("d")) {
			products = (json ["d"] as System.Collections.ArrayList).toArray<Product>();
		}
		
		if( json.Contains("z")) {
			time = (int)json[ "z"];
		}
	}
}

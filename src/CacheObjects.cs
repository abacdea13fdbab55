/*
 * Converts shop catalog data between short-keyed hashtables and typed objects. A ProductsCache
 * holds Product entries, and each Product carries bundled Items and a list of Price entries made
 * of PriceItem sku/quantity pairs. Every FromJson assigns only the fields whose keys are present,
 * so a missing key keeps the default or earlier value. ToJsonObject writes the fields back under
 * the same keys. SetProducts swaps in a fresh product array but keeps each product's local qty,
 * matched by sku.
 */
using System.Collections.Generic;

// PRODUCTS

public class Price: JsonInterface 
{
	public bool isExternal = false;
	public List<PriceItem> items;

	public override void FromJson(System.Collections.Hashtable json)
	{
		if (json.Contains("ex")) {
			// Any integer of 1 or more marks the price as external; 0 or a negative value leaves
			// it false.
			isExternal = (((int)json ["ex"] >= 1) == true);
		}
		if (json.Contains("it")) {
			// Each element of the "it" array becomes a PriceItem through the toList extension.
			items = (json ["it"] as System.Collections.ArrayList).toList<PriceItem>();
		}		
	}

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		json["ex"] = (isExternal == true ? 1 : 0);
		json["it"] = items;
	}
}

public class PriceItem: JsonInterface {
	public string sku = string.Empty;	
	public float quantity;

	public override void FromJson(System.Collections.Hashtable json)
	{	
		if (json.Contains("s")) {
			sku = (string)json ["s"];
		}
		if (json.Contains("q")) {
			// Read with GetFloat, so a fractional quantity survives here, while Item reads its
			// quantity with a direct int cast.
			quantity = json.GetFloat ("q");
		}
	}

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		json["s"] = sku;
		json["q"] = quantity;
	}
}

public class Item : JsonInterface {
	public string sku;
	public int quantity;

	public override void FromJson(System.Collections.Hashtable json)
	{
		if (json.Contains("s")) {
			sku = (string)json ["s"];
		}
		if (json.Contains("q")) {
			quantity = (int)json ["q"];
		}
	}

	public override void ToJsonObject(System.Collections.Hashtable json)
	{
		json["s"] = sku;
		json["q"] = quantity;
	}
}

public class Product: JsonInterface 
{
	public string sku;
	public List<Item> items;
	public List<Price> prices;

	public string title = string.Empty;
	public string subTitle = string.Empty;
	public string description = string.Empty;
	public string image = string.Empty;
	public string externalTitle = string.Empty;
	public int bundleUID = 0;
	public List<string> categories;	

	public string price_currency;
	/// <summary>
	/// Derived in FromJson from the first price entry; ToJsonObject never writes it, and it writes
	/// neither price_currency nor externalTitle.
	/// </summary>
	public PriceItem externalPrice = null;
	
	public int qty = 0;

	public override void FromJson (System.Collections.Hashtable json)
	{
		if( json.Contains("s")) {
			sku = (string)json[ "s"];
		}
		if (json.Contains("it")) {
			items = (json ["it"] as System.Collections.ArrayList).toList<Item>();
		}
		if (json.Contains("pr")) {
			prices = (json ["pr"] as System.Collections.ArrayList).toList<Price>();
		}
		
		if( json.Contains("tl")) {
			title = (string)json[ "tl"];
		}
		
		if( json.Contains("ts")) {
			subTitle = (string)json[ "ts"];
		}
		
		if( json.Contains("ds")) {
			description = (string)json[ "ds"];
		}
		
		if( json.Contains("im")) {
			image = (string)json[ "im"];
		}

		if (json.Contains("ab")) {
			bundleUID = json.GetInt32 ("ab");
		}

		if (json.Contains ("ct")) {
			categories = (json ["ct"] as System.Collections.ArrayList).asList<string>();
		}

		if( json.Contains("q")) {
			qty = (int)json[ "q"];
		}

		// Takes the first item of the first price without checking isExternal. For example, "pr"
		// of [{"it":[{"s":"a","q":2}]}] gives sku "a" and quantity 2. A missing or empty price
		// list, or an empty first item list, gives null.
		if (prices != null && prices.Count > 0 && prices[0].items != null && prices[0].items.Count > 0) {
			externalPrice = prices[0].items[0];
		} else {
			externalPrice = null;
		}
	}

	public override void ToJsonObject (System.Collections.Hashtable json)
	{
		json[ "s"] = sku;
		json[ "it"] = items;
		json[ "pr"] = prices;
		json[ "tl"] = title;
		json[ "ts"] = subTitle;
		json[ "ds"] = description;
		json[ "im"] = image;
		json[ "ab"] = bundleUID;
		json[ "ct"] = categories;
		json[ "q"] = qty;
	}

	/// <summary>
	/// Collects the sku of every PriceItem under prices flagged external, in list order, and skips
	/// the rest. prices must be non-null, because foreach over null throws.
	/// </summary>
	public string[] GetItemsSKU() {
		List<string> skus = new List<string> ();
		foreach (Price price in prices) {
			if (price.isExternal == true) {
				foreach (PriceItem priceItem in price.items) {
					skus.Add(priceItem.sku);
				}
			}
		}
		return skus.ToArray ();
	}
}

public class ProductsCache : JsonInterface {
	public int lastUpdate;
	public Product[] products;

	/// <summary>
	/// Linear scan that returns the first product whose sku matches, or null if none does.
	/// </summary>
	public Product GetBySKU(string sku) {
		foreach (Product p in products) {
			if (p.sku == sku) {
				return p;
			}
		}
		return null;
	}

	public override void FromJson (System.Collections.Hashtable json)
	{
		if (json.Contains ("d")) {
			products = (json ["d"] as System.Collections.ArrayList).toArray<Product>();
		}
	}

	public override void ToJsonObject (System.Collections.Hashtable json)
	{
		json ["d"] = products;
	}
	
	/// <summary>
	/// The old array is copied before products is replaced, and products must be non-null, since
	/// AddRange throws on null. A new product whose sku matches an old one takes that old qty. For
	/// example, an old "a" with qty 3 makes the new "a" qty 3. New skus keep the qty parsed from
	/// their own data.
	/// </summary>
	public void SetProducts(Product[] prs) {
		List<Product> originalProducts = new List<Product>();
		originalProducts.AddRange(products);
		products = prs;
		
		foreach (Product p in products) {
			Product originalProduct = originalProducts.Find(i => i.sku == p.sku);
			if (originalProduct != null) {
				p.qty = originalProduct.qty;
			}
		}
	}
}

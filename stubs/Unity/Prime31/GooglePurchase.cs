// Stand-in for the Prime31 Google IAB plug-in's purchase and sku records.
public class GooglePurchase
{
	public string productId;
	public string orderId;

	public override string ToString() { return "GooglePurchase productId: " + productId + ", orderId: " + orderId; }
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;

	public override string ToString() { return "GoogleSkuInfo productId: " + productId + ", price: " + price; }
}

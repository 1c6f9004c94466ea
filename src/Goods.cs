/// <summary>
/// Shop goods record. PlayerDAO.BuyGoods sends only its Id to the server, so the other properties
/// are used on the client side.
/// </summary>
public class Goods {
	public int Id { get; set; }
	public int ItemId { get; set; }
	public ItemType ItemType { get; set; }
	public PaymentType PaymentType { get; set; }
	public string Name { get; set; }
	public string Img { get; set; }
	public int Amount { get; set; }
	public int Price { get; set; }
	public int FreeGive { get; set; }
	public bool ShowInShop { get; set; }
	public string PayCode { get; set; }
}

/*
 * Holds one in-app store product as plain data: id, title, display price, currency ISO code,
 * numeric localized price, transaction id and availability. The constructor assigns all of them,
 * and each stays settable afterward.
 */
using UnityEngine.Purchasing;
 
public class InAppItem : IInAppItem
{
    public string ID { get; set; }
    public string Title { get; set; }
    public string Price { get; set; }
    public bool Available { get; set; }
    public string ISO { get; set; }
    public decimal LocalizedPrice { get; set; }
    public string TransactionID { get; set; }
    public InAppItem(string id, string title, string price, string iso, decimal localizedPrice, string transactionId, bool available)
    {
        this.ID = id;
        this.Title = title;
        this.Price = price;
        this.Available = available;
        this.ISO = iso;
        this.LocalizedPrice = localizedPrice;
        this.TransactionID = transactionId;
    }
}

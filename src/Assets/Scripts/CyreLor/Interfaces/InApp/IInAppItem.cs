/// <summary>
/// Fully settable item record: ID, Title, Price, LocalizedPrice, Available, ISO and TransactionID.
/// </summary>
public interface IInAppItem
{
    string ID { get; set; }

    string Title { get; set; }

    string Price { get; set; }

    bool Available { get; set; }

    string ISO { get; set; }

    decimal LocalizedPrice { get; set; }

    string TransactionID { get; set; }
}

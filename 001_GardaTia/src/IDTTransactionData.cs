namespace GardaTia
{
    /// <summary>
    /// Card data of a transaction, handed to SDK users with a CallBack event.
    /// </summary>
    public class IDTTransactionData
    {
    }
}

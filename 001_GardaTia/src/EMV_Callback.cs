namespace GardaTia
{
    /// <summary>
    /// EMV request of a CallBack event (Ex. LCD, PINPAD), handed to SDK users.
    /// </summary>
    public class EMV_Callback
    {
    }
}

using System.Linq;

namespace GardaTia
{
    /// <summary>
    /// Callback from SDK to SDK users. This callback is for events 
    /// above device layer (Ex. MSR, CTLS, EMV). This type of callback 
    /// does not encapsule event data as much as the callback from IDT_DEVICE.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="state"></param>
    /// <param name="data"></param>
    /// <param name="card"></param>
    /// <param name="emvCallback"></param>
    /// <param name="transactionResultCode"></param>
	public delegate void CallBack(IDT_DEVICE_Types sender, DeviceState state, byte[] data, IDTTransactionData card, EMV_Callback emvCallback, RETURN_CODE transactionResultCode);
}

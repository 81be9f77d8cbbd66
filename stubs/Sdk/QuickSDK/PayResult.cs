// Stands in for the QuickSDK Unity plugin's payment answer (quicksdk.PayResult).
namespace quicksdk
{
    public class PayResult
    {
        public string cpOrderId;
    }
}

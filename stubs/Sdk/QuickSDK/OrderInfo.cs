// Stands in for the QuickSDK Unity plugin's order record (quicksdk.OrderInfo).
namespace quicksdk
{
    public class OrderInfo
    {
        public string goodsID;
        public string goodsName;
        public string goodsDesc;
        public string quantifier;
        public string cpOrderID;
        public string extrasParams;
        public int count;
        public double amount;
        public double price;
    }
}

namespace allSdk
{
    /// <summary>
    /// Parameters of the 456 Android SDK: the app's keys for its init, and the order of a payment.
    /// </summary>
    public class Android456 : IPlatform
    {
        public int AppId { get; private set; }
        public string AppKey { get; private set; }

        public string OrderId { get; private set; }
        public string ProductName { get; private set; }
        public string ProductId { get; private set; }
        public string Price { get; private set; }
        /// <summary>
        /// The price in the smallest unit (fen).
        /// </summary>
        public string Amount { get; private set; }
        /// <summary>
        /// Handed back by the SDK with the payment's result.
        /// </summary>
        public string PassBack { get; private set; }

        public void setInitParameter(int appId, string appKey)
        {
            AppId = appId;
            AppKey = appKey;
        }

        public void setPayParameter(string orderId, string productName, string productId, string price, string amount, string passBack)
        {
            OrderId = orderId;
            ProductName = productName;
            ProductId = productId;
            Price = price;
            Amount = amount;
            PassBack = passBack;
        }
    }
}

// Stand-in for the DataEye/AppTutti SuperSDK's product (com.dataeye.apptutti.supersdk), written
// from its one caller, DonatWindowElement, which names it in an overload that nothing calls: a
// price, which the caller turns into text.
namespace com.dataeye.apptutti.supersdk
{
    public class BillingProducts
    {
        public float price { get; set; }
    }
}

/*
 * Request and empty result types for API.ValidateIAP receipt checks.
 */
namespace UnityModules.Services
{
    public class ValidateIAPRequest : request
    {
        public string ProductId;
        public string Receipt;
        public string TransactionID;
    }

    public class ValidateIAPResult : result
    {
    }
}

/*
 * Declares three install validation requests. Each is answered with a ResultResponse and sends a
 * POS system code and an account name. The local POS and POS machine variants have the same
 * fields, ending in a shop ID. The shop variant sends a POS shop ID instead.
 */
using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.Request
{
    public class ValidInstallLocalPOSMachineRequest : GeneralRequest<ResultResponse>
    {
        /// <summary>
        /// POS系统编号
        /// </summary>
        public string SystemCode { get; set; }
        /// <summary>
        /// 账套名
        /// </summary>
        public string AccountName { get; set; }

        public string ShopID { get; set; }
    }

    public class ValidInstallPOSMachineRequest : GeneralRequest<ResultResponse>
    {
        /// <summary>
        /// POS系统编号
        /// </summary>
        public string SystemCode { get; set; }
        /// <summary>
        /// 账套名
        /// </summary>
        public string AccountName { get; set; }

        public string ShopID { get; set; }
    }

    public class ValidInstallPOSShopRequest : GeneralRequest<ResultResponse>
    {
        /// <summary>
        /// POS系统编号
        /// </summary>
        public string SystemCode { get; set; }
        /// <summary>
        /// 账套名
        /// </summary>
        public string AccountName { get; set; }

        public string POSShopId { get; set; }
    }
}

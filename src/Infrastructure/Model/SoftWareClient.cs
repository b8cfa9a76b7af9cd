/*
 * Holds two enums. ServiceType numbers the server roles, and SoftWareClient numbers
 * client-specific upgrade categories, each carrying a Description attribute as display text.
 */
using System.ComponentModel;

namespace TaldeLix.Infrastructure.Model
{
    public enum ServiceType
    {
        /// <summary>
        /// 主控
        /// </summary>
        Master = 0,
        /// <summary>
        /// 配送
        /// </summary>
        DMS = 1,
        /// <summary>
        /// 销售
        /// </summary>
        POS = 2,
        /// <summary>
        /// 客服
        /// </summary>
        CMS = 3
    }

    /// <summary>
    /// 服务器更新版本分类ID
    /// </summary>
    public enum SoftWareClient
    {
        /// <summary>
        /// 通用客户
        /// </summary>
        [Description("通用客户")]
        ALL = 0,

        [Description("示例客户01")]
        YSH = 1,
        [Description("示例客户02")]
        K900001 = 2,
        [Description("示例客户03")]
        K900003 = 3,
        [Description("示例客户04")]
        K900011 = 4,
        [Description("示例客户05")]
        K900015 = 5,
        [Description("示例客户06")]
        K900013 = 6,
        [Description("示例客户07")]
        K900014 = 7,
        /// <summary>
        /// From here on the values are explicit and not contiguous, and K900115 is 145. Changing a
        /// number changes which member a stored or transmitted value refers to.
        /// </summary>
        [Description("示例客户08")]
        K900018 = 11,
        [Description("示例客户09")]
        K900141 = 141,
        [Description("示例客户10")]
        K900139 = 139,
        [Description("示例客户11")]
        K900115 = 145,
        [Description("示例客户12")]
        K900056 = 56,
    }
}

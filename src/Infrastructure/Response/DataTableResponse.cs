using System;
using System.Data;


namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// DataTable响应
    /// </summary>
    [Serializable]
    public class DataTableResponse : GeneralResponse<DataTable>
    {
    }
}

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// 本地文件日志管理类
    /// </summary>
    public class LocalLogManager : MutexLocalLogManager
    {
    }
}

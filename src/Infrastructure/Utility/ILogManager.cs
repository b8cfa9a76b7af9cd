/*
 * Contract for writing one Sy_Applog record under a key.
 */
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.Utility
{
    public interface ILogManager
    {
        void WriteLog(Sy_Applog model, string key);
    }
}

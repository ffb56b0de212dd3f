/*
 * Declares an awaitable current-position lookup that returns a Coordinator, plus two availability
 * checks for map apps.
 */
using System.Threading.Tasks;

namespace VallaTro.Service
{
    /// <summary>
    /// 地図アプリ・現在地
    /// </summary>
    public interface IMapService
    {
        Task<Coordinator> GetPositionAsync();
        bool HasGoogleMapAvailable();
        bool HasAppleMapAvailable();
    }
}

using Calrara.Fx.Models.Deployments;
using Calrara.Fx.Models.Teams;
using Calrara.Fx.Models.Tenant;
using System.Threading.Tasks;

namespace Calrara.Fx.Teams
{
    /// <summary>
    /// Representing team service that helps with team management
    /// </summary>
    public interface ITeamService
    {
        /// <summary>
        /// Create MS Team
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        ValueTask<TeamModel> CreateTeamAsync(string groupId);
    }
}

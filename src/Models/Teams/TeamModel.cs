namespace Calrara.Fx.Models.Teams
{
    /// <summary>
    /// A team created for a group.
    /// </summary>
    public class TeamModel
    {
    }
}

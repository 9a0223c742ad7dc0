/*
 * Input model holding a single flag, SecurityEnabledOnly, for a member groups query.
 */
namespace Calrara.Fx.AzureAd.Internal
{
    internal class GetMemberGroupsQueryInput
    {
        public bool SecurityEnabledOnly { get; set; }
    }
}

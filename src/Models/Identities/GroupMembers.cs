using System.Collections.Generic;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A group's direct members: users and groups.
    /// </summary>
    public class GroupMembers
    {
        public GroupMembers(IList<AuthenticatableIdentity> users, IList<GroupIdentity> groups)
        {
            Users = users;
            Groups = groups;
        }

        public IList<AuthenticatableIdentity> Users { get; }

        public IList<GroupIdentity> Groups { get; }
    }
}

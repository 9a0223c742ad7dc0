/*
 * Input model carrying the list of group ids for a member group check.
 */
using System;
using System.Collections.Generic;

namespace Calrara.Fx.AzureAd.Internal
{
    internal class CheckMemberGroupsQueryInput
    {
        public IList<Guid> GroupIds { get; set; } = default!;
    }
}

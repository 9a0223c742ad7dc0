using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Identities.PropertyBag;
using Calrara.Fx.ServicePropertyBag;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Calrara.Fx.Identities;

/// <summary>
/// Gives a user's property bag. Its storage is the host's repository for that user: a
/// <c>Func&lt;UserIdentity, ICalraraPropertyBagRepository&lt;UserPropertyBagModel&gt;&gt;</c>
/// registered in the host's services, asked for when a bag is first wanted.
/// </summary>
public class UserIdentityPropertyBagService
{
    public UserIdentityPropertyBagService(IServiceProvider serviceProvider)
    {
        this.ServiceProvider = serviceProvider;
    }

    private IServiceProvider ServiceProvider { get; }

    /// <summary>
    /// The user's property bag over the host's repository for the user.
    /// </summary>
    public ICalraraPropertyBag<UserPropertyBagModel> GetPropertyBag(UserIdentity userIdentity)
    {
        var repositoryForUser = this.ServiceProvider.GetRequiredService<Func<UserIdentity, ICalraraPropertyBagRepository<UserPropertyBagModel>>>();
        return new CalraraPropertyBag<UserPropertyBagModel>(repositoryForUser(userIdentity));
    }
}

using Calrara.Fx.Models.BusinessProfiles.PropertyBag;
using Calrara.Fx.Models.Identities;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Identities;

/// <summary>
/// Service for self-service identity creation requests and their e-mail confirmation. A request is
/// created, its e-mail is confirmed, and it is then approved or rejected. Approval may trigger
/// automatic role assignments. Changing the e-mail through UpdateAsync can send a new confirmation
/// mail. ConfirmEmailAsync returns whether the request was confirmed together with the URL to
/// redirect to.
/// </summary>
public interface IIdentityCreationRequestService
{
    /// <summary>
    /// Gets the settings for an identity creation request.
    /// </summary>
    /// <param name="businessProfileId">Id for the business profile for which you to get the identity creation request settings for.</param>
    ValueTask<BusinessProfileIdentityCreationRequestSettings> GetBusinessProfileIdentityCreationRequestSettingsAsync(Guid businessProfileId);
        
    /// <summary>
    /// Creates an identity creation request.
    /// </summary>
    Task<IdentityCreationRequestCreatedResponse> CreateAsync(IdentityCreationRequest request);

    /// <summary>
    /// Returns status information about the email the request has been confirmed.
    /// </summary>
    Task<IdentityCreationRequestConfirmEmailResult> GetConfirmEmailStatusAsync(IdentityEmailConfirmationRequest request);

    /// <summary>
    /// Queries., who may be administrator of a business profile contextually.
    /// </summary>
    ValueTask<IdentityCreationRequestQueryResult> QueryAsync(IdentityCreationRequestQuery query);

    /// <summary>
    /// Approves or rejects the request, which will invoke any automatic provisioning role assignments and/or returns email.
    /// </summary>
    ValueTask<IdentityCreationRequest> ApproveOrRejectAsync(IdentityCreationRequestApproval approvalRequest);

    /// <summary>
    /// Updates the new user e-mail of the request. If the updated e-mail's domain is not trusted or if it differs from the orginal requests,
    /// a new confirm mail will be sent to the new e-mail address.
    /// </summary>
    ValueTask<IdentityCreationRequest> UpdateAsync(IdentityCreationRequestUpdate updatedRequest);

    /// <summary>
    /// Resend a new confirm mail to the new email address.
    /// </summary>
    ValueTask<IdentityCreationRequestCreatedResponse> ResendConfirmationEmailAsync(IdentityCreationRequestCreatedResponse earlierResponse);
    
    /// <summary>
    /// Confirms an email for identity creation request.
    /// </summary>
    /// <param name="requestId">Id for the identity creation request to confirm.</param>
    /// <param name="redirectUrl">The url to redirect to when the request has been confirmed.</param>
    Task<(bool Confirmed, string RedirectUrl)> ConfirmEmailAsync(Guid requestId, string redirectUrl);
}

/*
 * Declares the HTTP contract for versioned layouts: parameter names, a service interface and the
 * route paths the calls are sent to. Every interface method is asynchronous and wraps its result
 * in an ApiResponse. The signatures chain a layout definition through an editing cycle:
 * CheckOutLayoutDefinition yields an ICheckedoutVersionedData, which UpdateLayoutDefinition,
 * CheckInLayoutDefinition and DiscardLayoutDefinition accept. CheckIn and Discard return an
 * IVersionedData, the type PublishLayoutDefinition takes. Layout reads cover app scope, tenant
 * scope, single ids, batches and alternate-layout breakpoint mappings.
 */
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.VersionedData;
using Calrara.Fx.Models.VersionedLayouts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.VersionedLayouts
{
    /// <summary>
    /// Holds no members of its own; it only nests VersionedLayoutService so the contract is reached
    /// as HttpContract.VersionedLayoutService.
    /// </summary>
    public sealed class HttpContract
    {
        public class VersionedLayoutService
        {
            /// <summary>
            /// Request parameter names, kept as static fields rather than constants.
            /// </summary>
            public static class Parameters
            {
                public static string VersionedLayoutId = "versionedLayoutId";
                /// <summary>
                /// Spelled the same as the takeOver argument of CheckOutLayoutDefinition.
                /// </summary>
                public static string TakeOver = "takeOver";
            }

            /// <summary>
            /// Methods with no payload to return use the non-generic ApiResponse; all others carry
            /// their result in ApiResponse of T.
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// The app-scoped variant takes the app instance id; the tenant-scoped one below
                /// takes only the request.
                /// </summary>
                ValueTask<ApiResponse<VersionedLayoutCreationResponse>> CreateAppScopedLayout(Guid appInstanceId, VersionedLayoutCreationRequest request);

                ValueTask<ApiResponse<VersionedLayoutCreationResponse>> CreateTenantScopedLayout(
                    VersionedLayoutCreationRequest request);

                ValueTask<ApiResponse> DeleteLayout(VersionedLayout versionedLayout);

                ValueTask<ApiResponse<VersionedLayout>> UpdateLayout(VersionedLayout versionedLayout);

                /// <summary>
                /// Returns a VersionedLayout rather than a bare ApiResponse, unlike DeleteLayout.
                /// </summary>
                ValueTask<ApiResponse<VersionedLayout>> DeleteAlternateLayout(
                    VersionedAlternateLayout versionedAlternateLayout);

                ValueTask<ApiResponse<IVersionedData<VersionedLayoutDefinition>>> GetLayoutDefinitionVersion(int versionId);

                ValueTask<ApiResponse<LatestReferenceResponse>> GetLayoutDefinitionLatestRef(
                    IVersionedDataIdentifier layoutDataIdentifier);

                /// <summary>
                /// Accepts the checked-in form, such as the result of CheckInLayoutDefinition,
                /// DiscardLayoutDefinition or GetLayoutDefinitionVersion, not a checked-out copy.
                /// </summary>
                ValueTask<ApiResponse<LayoutPublishingResponse>> PublishLayoutDefinition(
                    IVersionedData<VersionedLayoutDefinition> version);

                /// <summary>
                /// The takeOver flag is passed along with the identifier; its route parameter name
                /// is Parameters.TakeOver.
                /// </summary>
                ValueTask<ApiResponse<ICheckedoutVersionedData<VersionedLayoutDefinition>>> CheckOutLayoutDefinition(
                    IVersionedDataIdentifier layoutDataIdentifier, bool takeOver);

                /// <summary>
                /// Ends an edit, turning the checked-out copy back into plain versioned data.
                /// </summary>
                ValueTask<ApiResponse<IVersionedData<VersionedLayoutDefinition>>> CheckInLayoutDefinition(ICheckedoutVersionedData<VersionedLayoutDefinition> version);

                /// <summary>
                /// Returns the checked-out type again, so updates can be repeated before check-in
                /// or discard.
                /// </summary>
                ValueTask<ApiResponse<ICheckedoutVersionedData<VersionedLayoutDefinition>>> UpdateLayoutDefinition(ICheckedoutVersionedData<VersionedLayoutDefinition> version);

                /// <summary>
                /// Ends an edit like check-in but with the same return type, giving back versioned
                /// data.
                /// </summary>
                ValueTask<ApiResponse<IVersionedData<VersionedLayoutDefinition>>> DiscardLayoutDefinition(
                    ICheckedoutVersionedData<VersionedLayoutDefinition> version);

                ValueTask<ApiResponse<IList<IVersionInformation>>> GetLayoutDefinitionVersionInformation(
                    IVersionedDataIdentifier layoutDataIdentifier);

                ValueTask<ApiResponse<IList<VersionedLayout>>> GetLayoutsByAppId(
                    Guid appInstanceId);

                /// <summary>
                /// Narrows GetLayoutsByAppId by a layout definition; the tenant variant below does
                /// the same for tenant scope.
                /// </summary>
                ValueTask<ApiResponse<IList<VersionedLayout>>> GetLayoutsByAppIdAndDefinition(
                    Guid appInstanceId, VersionedLayoutDefinition versionedLayoutDefinition);

                ValueTask<ApiResponse<IList<VersionedLayout>>> GetTenantScopedLayouts();

                ValueTask<ApiResponse<IList<VersionedLayout>>> GetTenantScopedLayoutsByDefinition(
                    VersionedLayoutDefinition versionedLayoutDefinition);

                ValueTask<ApiResponse<VersionedLayout>> GetLayoutByIdentifier(
                    IVersionedDataIdentifier identifier);

                ValueTask<ApiResponse<VersionedLayout>> GetLayoutById(
                    VersionedLayoutId versionedLayoutId);

                /// <summary>
                /// Batch form of GetLayoutById; its route is GetLayoutsByIds.
                /// </summary>
                ValueTask<ApiResponse<IList<VersionedLayout>>> GetLayoutsByIdsAsync(
                    IList<VersionedLayoutId> versionedLayoutIds);

                /// <summary>
                /// Sets the mapping for one layout id, while the getter below takes a list and
                /// returns a dictionary keyed by layout id.
                /// </summary>
                ValueTask<ApiResponse> SetDisplayBreakpointAlternateLayoutMapping(VersionedLayoutId versionedLayoutId, DisplayBreakpointVersionedAlternateLayoutMapping mapping);

                ValueTask<ApiResponse<IDictionary<VersionedLayoutId, DisplayBreakpointVersionedAlternateLayoutMapping>>> GetDisplayBreakpointAlternateLayoutMapping(List<VersionedLayoutId> versionedLayoutIds);

                ValueTask<ApiResponse<VersionedLayout>> UpdateAlternateLayout(VersionedAlternateLayout alternateLayout);

                /// <summary>
                /// The layout id is nullable, so the call can be made without a layout.
                /// </summary>
                ValueTask<ApiResponse> SetDefaultAppLayoutInPublicListing(int? versionedLayoutId, Guid appInstanceId);
            }

            /// <summary>
            /// Paths are relative, with no leading slash, and each spells out the
            /// "api/versionedlayouts" prefix instead of building on BaseRoute, so changing
            /// BaseRoute leaves the others unchanged.
            /// </summary>
            public static class Routes
            {
                public const string BaseRoute = "api/versionedlayouts";
                public const string GetLayoutsByAppId = "api/versionedlayouts/byappid";
                public const string GetLayoutsByProfileAndTypeId = "api/versionedlayouts/byprofileandtypeid";

                /// <summary>
                /// Tenant-scoped routes share the "tenant" segment after the base.
                /// </summary>
                public const string GetTenantLayouts = "api/versionedlayouts/tenant";

                public const string GetLayoutsByAppIdAndDefinition = "api/versionedlayouts/byappidanddefinition";

                public const string GetTenantLayoutsByDefinition = "api/versionedlayouts/tenant/bydefinition";

                public const string GetLayoutById = "api/versionedlayouts/byid";

                public const string GetLayoutsByIds = "api/versionedlayouts/byids";

                public const string GetLayoutByIdentifier = "api/versionedlayouts/byidentifier";

                /// <summary>
                /// Definition routes share the "definition" segment.
                /// </summary>
                public const string GetLayoutDefinitionVersion =
                    "api/versionedlayouts/definition/version";

                public const string GetLayoutDefinitionVersionWithParentLayout =
                    "api/versionedlayouts/definition/versionwithparentlayout";
                public const string GetLayoutDefinitionLatestRef =
                    "api/versionedlayouts/definition/getlatestref";

                public const string GetLayoutDefinitionVersionInformation =
                    "api/versionedlayouts/definition/versioninformation";
                public const string GetLayoutsByTypeIds = "api/versionedlayouts/bytypeids";
                public const string CreateAppScopedLayout = "api/versionedlayouts/create";
                public const string CreateTenantScopedLayout = "api/versionedlayouts/tenant/create";
                public const string CreateBusinessProfileScopedLayout = "api/versionedlayouts/businessprofile/create";

                /// <summary>
                /// Alternate-layout routes share the "alternatelayouts" segment.
                /// </summary>
                public const string CreateAlternateLayout = "api/versionedlayouts/alternatelayouts/create";
                public const string DeleteLayout = "api/versionedlayouts/delete";
                public const string UpdateLayout = "api/versionedlayouts/update";
                public const string DeleteAlternateLayout = "api/versionedlayouts/alternatelayouts/delete";
                public const string PublishLayoutDefinition =
                    "api/versionedlayouts/definition/publish";

                /// <summary>
                /// Paths for the check-out, check-in, discard and update cycle described by the
                /// interface.
                /// </summary>
                public const string CheckOutLayoutDefinition = "api/versionedlayouts/definition/checkout";
                public const string CheckInLayoutDefinition = "api/versionedlayouts/definition/checkin";
                public const string DiscardLayoutDefinition = "api/versionedlayouts/definition/discard";
                public const string UpdateLayoutDefinition = "api/versionedlayouts/definition/update";

                /// <summary>
                /// Set and get use separate paths for the same breakpoint mapping.
                /// </summary>
                public const string SetDisplayBreakpointAlternateLayoutMapping = "api/versionedlayouts/alternatelayouts/setdisplaybreakpointmapping";
                public const string GetDisplayBreakpointAlternateLayoutMapping = "api/versionedlayouts/alternatelayouts/getdisplaybreakpointmapping";

                public const string UpdateAlternateLayout = "api/versionedlayouts/alternatelayouts/update";
                public const string ValidateLayoutUrl = "api/versionedlayouts/url/validation";
                public const string SetDefaultAppLayoutInPublicListing =
                    "api/versionedlayouts/setdefaultapplayoutinpubliclisting";
            }
        }
    }
}

/*
 * Declares the contract for versioned layouts and their definitions. It covers lookups by app
 * instance, business profile, layout type, id or tenant scope; creating layouts at app,
 * business-profile or tenant scope; and a cycle of check-out, update, check-in, discard and
 * publish on definitions. Within this interface, update, check-in and discard accept only an
 * ICheckedoutVersionedData handle, and only the create methods and CheckOutLayoutDefinitionAsync
 * return one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.VersionedData;
using Calrara.Fx.Models.VersionedLayouts;

namespace Calrara.Fx.VersionedLayouts
{
    public interface IVersionedLayoutService
    {
        ValueTask<IList<VersionedLayout>> GetLayoutsByAppIdAndDefinitionAsync(Guid appInstanceId, VersionedLayoutDefinition layoutDefinition);
        ValueTask<IList<VersionedLayout>> GetLayoutsByAppIdAsync(Guid appInstanceId);
        ValueTask<IList<VersionedLayout>> GetLayoutsByProfileAndTypeIdAsync(Guid businessProfileId, Guid layoutTypeId);
        ValueTask<IList<VersionedLayout>> GetLayoutsByTypeIdsAsync(IList<Guid> layoutTypeIds);
        ValueTask<IList<VersionedLayout>> GetLayoutsByIdsAsync(IList<VersionedLayoutId> versionedLayoutIds);
        ValueTask<IList<VersionedLayout>> GetTenantScopedLayoutsAsync();
        ValueTask<IList<VersionedLayout>> GetTenantScopedLayoutsByDefinitionAsync(VersionedLayoutDefinition layoutDefinition);
        ValueTask<VersionedLayout> GetLayoutByIdAsync(VersionedLayoutId id);
        ValueTask<VersionedLayout> GetLayoutByIdentifierAsync(IVersionedDataIdentifier identifier);
        ValueTask<IVersionedData<VersionedLayoutDefinition>> GetLayoutDefinitionVersion(int versionId);
        /// <summary>
        /// Returns four version references for one definition identifier in a single call, named
        /// Everyone, Checkout, Latest and Published.
        /// </summary>
        ValueTask<(IVersionReference Everyone, IVersionReference Checkout, IVersionReference Latest, IVersionReference Published)> GetLayoutDefinitionLatestRef(IVersionedDataIdentifier layoutDataIdentifier);
        /// <summary>
        /// Returns the new layout together with a checked-out definition, so the caller already
        /// holds a handle for UpdateLayoutDefinitionAsync or CheckInLayoutDefinitionAsync. When
        /// parentLayoutId is omitted it is null.
        /// </summary>
        ValueTask<(VersionedLayout Layout, ICheckedoutVersionedData<VersionedLayoutDefinition> CheckedOutLayoutDefinition)> CreateAppScopedLayoutAsync(Guid appInstanceId, string urlSegment, VersionedLayoutDefinition layoutDefinition, VersionedLayoutId parentLayoutId = null);
        ValueTask<(VersionedLayout Layout, ICheckedoutVersionedData<VersionedLayoutDefinition> CheckedOutLayoutDefinition)> CreateBusinessProfileScopedLayoutAsync(Guid businessProfileId, string urlSegment, VersionedLayoutDefinition layoutDefinition, VersionedLayoutId parentLayoutId = null);
        ValueTask<(VersionedLayout Layout, ICheckedoutVersionedData<VersionedLayoutDefinition> CheckedOutLayoutDefinition)> CreateTenantScopedLayoutAsync(string urlSegment, VersionedLayoutDefinition layoutDefinition, VersionedLayoutId parentLayoutId = null);
        /// <summary>
        /// Takes an existing layout plus a title and returns three values: the layout, the new
        /// alternate layout, and a checked-out handle for the alternate's definition.
        /// </summary>
        ValueTask<(VersionedLayout Layout, VersionedAlternateLayout AlternateLayout, ICheckedoutVersionedData<VersionedLayoutDefinition> CheckedOutLayoutDefinition)> CreateAlternateLayoutAsync(VersionedLayout versionedLayout, string title, VersionedLayoutDefinition alternateLayoutDefinition);
        ValueTask<VersionedLayout> UpdateLayoutAsync(VersionedLayout versionedLayout);
        ValueTask<VersionedLayout> UpdateAlternateLayoutAsync(VersionedAlternateLayout alternateLayout);
        ValueTask DeleteLayoutAsync(VersionedLayout versionedLayout);
        /// <summary>
        /// Unlike DeleteLayoutAsync, which returns no value, this returns a VersionedLayout, so
        /// callers can pick up the layout after the alternate is removed.
        /// </summary>
        ValueTask<VersionedLayout> DeleteAlternateLayoutAsync(VersionedAlternateLayout appInstanceAlternateLayout);
        /// <summary>
        /// Takes any IVersionedData rather than a checked-out handle, and returns the layout with
        /// the published definition.
        /// </summary>
        ValueTask<(VersionedLayout Layout, IVersionedData<VersionedLayoutDefinition> PublishedLayoutDefinition)> PublishLayoutDefinitionAsync(IVersionedData<VersionedLayoutDefinition> versionToPublish);
        ValueTask<ICheckedoutVersionedData<VersionedLayoutDefinition>> UpdateLayoutDefinitionAsync(ICheckedoutVersionedData<VersionedLayoutDefinition> versionToUpdate);
        ValueTask<IVersionedData<VersionedLayoutDefinition>> CheckInLayoutDefinitionAsync(ICheckedoutVersionedData<VersionedLayoutDefinition> versionToCheckIn);
        /// <summary>
        /// takeOver defaults to false, so a plain call passes false unless the caller asks
        /// otherwise.
        /// </summary>
        ValueTask<ICheckedoutVersionedData<VersionedLayoutDefinition>> CheckOutLayoutDefinitionAsync(IVersionedDataIdentifier layoutDataIdentifier, bool takeOver = false);
        ValueTask<IVersionedData<VersionedLayoutDefinition>> DiscardLayoutDefinitionAsync(ICheckedoutVersionedData<VersionedLayoutDefinition> versionToDiscard);
        ValueTask<IList<IVersionInformation>> GetLayoutDefinitionVersionInformationAsync(IVersionedDataIdentifier layoutDataIdentifier);

        ValueTask SetDisplayBreakpointAlternateLayoutMappingAsync(VersionedLayoutId versionedLayoutId, DisplayBreakpointVersionedAlternateLayoutMapping mapping);
        /// <summary>
        /// Because the ids are a params array, a caller may pass zero, one or many ids. The result
        /// is a dictionary keyed by layout id.
        /// </summary>
        ValueTask<IDictionary<VersionedLayoutId, DisplayBreakpointVersionedAlternateLayoutMapping>> GetDisplayBreakpointAlternateLayoutMappingAsync(params VersionedLayoutId[] versionedLayoutIds);

        /// <summary>
        /// Reports the validation outcome as a bool instead of returning a layout.
        /// </summary>
        ValueTask<bool> ValidateLayoutUrlAsync(AppScopedVersionedLayoutUrlValidationRequest request);
        /// <summary>
        /// Takes both the layout id and the app instance id and returns no value.
        /// </summary>
        ValueTask SetDefaultAppLayoutInPublicListingAsync(VersionedLayoutId versionedLayoutId, Guid appInstanceId);
    }
}

/*
 * Declares lifecycle operations for features: reading instances and definitions, and activating,
 * ensuring activation, upgrading and deactivating a feature identified by a Guid. Each lifecycle
 * call accepts an optional completion topic of type Topic<FeatureInstance, UserMetadata> and an
 * optional dictionary of string context parameters, both defaulting to null. The generic methods
 * also take a typed properties object. Every lifecycle method except deactivation has a
 * WithUserContext counterpart with identical parameters.
 */
using Calrara.Fx.Models.Features;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Models.Metrics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Features
{
    public interface IFeatureService
    {
        ValueTask<FeatureInstance> GetFeatureInstanceAsync(Guid featureId, IDictionary<string, string> contextParams = null);
        ValueTask<IList<FeatureInstance>> GetAllFeatureInstancesByDefinitionIdAsync(Guid featureId);
        /// <summary>
        /// The Ensure variants have exactly the same parameters as the Activate variants; only
        /// their names tell them apart, so check the implementation before swapping one for the
        /// other.
        /// </summary>
        ValueTask<FeatureInstance> EnsureFeatureActivatedAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<FeatureInstance> EnsureFeatureActivatedWithUserContextAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<FeatureInstance> ActivateFeatureAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<FeatureInstance> ActivateFeatureWithUserContextAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);

        ValueTask<FeatureInstance> UpgradeFeatureAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<FeatureInstance> UpgradeFeatureWithUserContextAsync<T>(Guid featureId, T properties, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<FeatureInstance> DeactivateFeatureAsync(Guid featureId, Topic<FeatureInstance, UserMetadata> onCompletedTopic = null, IDictionary<string, string> contextParams = null);
        ValueTask<Feature> GetFeatureAsync(Guid featureId);
        ValueTask<bool> DeleteFeatureDefinitionAsync(Guid featureDefinitionId);
    }
}

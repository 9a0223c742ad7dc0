using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.MediaPicker;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.MediaPicker
{
    /// <summary>
    /// MediaPickerBase service interface
    /// </summary>
    public interface IMediaPickerServiceBase
    {
        /// <summary>
        /// Gets an image.
        /// </summary>
        /// <param name="mediaPickerImageId">The database id for the MediaPickerImage to retrieve.</param>
        ValueTask<MediaPickerImage> GetImageAsync(int mediaPickerImageId);

        /// <summary>
        /// Gets an image that is persisted.
        /// </summary>
        /// <param name="mediaPickerImageId">The database id for the MediaPickerImage to retrieve.</param>
        /// <exception cref="CalraraFxException">If mediaPickerImage is not persisted.</exception>
        ValueTask<MediaPickerPersistedImage> GetPersistedImageAsync(int mediaPickerImageId);

        /// <summary>
        /// Updates the information for an persisted image
        /// </summary>
        /// <param name="mediaPickerImageId">The database id for the MediaPickerImage to retrieve.</param>
        /// <param name="mediaPickerImageDetail">Deatiled information of the image</param>
        ValueTask<MediaPickerImage> UpdatePersistedImageInformationAsync(int mediaPickerImageId, MediaPickerPersistedImageInformation mediaPickerImageDetail);

        /// <summary>
        /// Gets all configured image ratios.
        /// </summary>
        ValueTask<List<MediaPickerImageRatio>> GetAllImageRatiosAsync();

        /// <summary>
        /// Create a new MediaPickerImageRatio
        /// </summary>
        /// <param name="ratioDefinition">Instance of <see cref="IMediaPickerImageRatioDefinition"/></param>
        ValueTask<MediaPickerImageRatio> CreateImageRatioAsync(IMediaPickerImageRatioDefinition ratioDefinition);

        /// <summary>
        /// Update a specific MediaPickerImageRatio title.
        /// </summary>
        /// <param name="ratioToUpdate">The MediaPickerImageRatio to update.</param>
        /// <param name="newTitle">The new title of the given MediaPickerImageRatio.</param>
        /// <param name="enableInRollup">A bool value that indicate the option for image crop up in the rollup ratios suggestion</param>
        ValueTask<MediaPickerImageRatio> UpdateImageRatioAsync(MediaPickerImageRatio ratioToUpdate, MultilingualString newTitle, bool enableInRollup);

        /// <summary>
        /// Delete a specific MediaPickerImageRatio.
        /// </summary>
        /// <param name="ratioToDelete">The MediaPickerImageRatio to delete.</param>
        ValueTask DeleteImageRatioAsync(MediaPickerImageRatio ratioToDelete);

        /// <summary>
        /// Get all MediaPickerImageScalings.
        /// </summary>
        /// <returns>List of MediaPickerImageScalings.</returns>
        ValueTask<List<MediaPickerImageScaling>> GetAllImageScalingsAsync();

        /// <summary>
        /// Create a new MediaPickerImageScaling.
        /// </summary>
        /// <param name="imageScalingDefinition">Instance of <see cref="IMediaPickerImageScalingDefinition"/></param>
        ValueTask<MediaPickerImageScaling> CreateImageScalingAsync(IMediaPickerImageScalingDefinition imageScalingDefinition);

        /// <summary>
        /// Update a specific MediaPickerImageScaling with a new MediaPickerImageScaling definition.
        /// The processing for updating an image scaling is picking a newly scaled image and remove
        /// the old one i.e it action is like the combination of deletion and then creating a new one.
        /// </summary>
        /// <param name="imageScalingToUpdate">The MediaPickerImageScaling to update.</param>
        /// <param name="newImageScalingDefinition">Instance of <see cref="IMediaPickerImageScalingDefinition"/></param>
        ValueTask<MediaPickerImageScaling> UpdateImageScalingAsync(MediaPickerImageScaling imageScalingToUpdate, IMediaPickerImageScalingDefinition newImageScalingDefinition);

        /// <summary>
        /// Delete a specific MediaPickerImageScaling.
        /// </summary>
        /// <param name="imageScalingToDelete">The MediaPickerImageScaling to delete.</param>
        ValueTask DeleteImageScalingAsync(MediaPickerImageScaling imageScalingToDelete);
    }
}

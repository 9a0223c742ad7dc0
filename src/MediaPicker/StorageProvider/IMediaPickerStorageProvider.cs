using Calrara.Fx.Models.MediaPicker;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace Calrara.Fx.MediaPicker.StorageProvider
{
    /// <summary>
    /// Mediapicker stoage provider interface
    /// </summary>
    public interface IMediaPickerStorageProvider
    {
        /// <summary>
        /// Get the persisted storage information.
        /// </summary>
        /// <typeparam name="TProviderContext">The actual type of the provider context.</typeparam>
        /// <param name="providerContext">Instance of mediapicker provider context</param>
        /// <returns>The original image</returns>
        ValueTask<(IList<MediaPickerImageMetadata> metadataList, string originalImageRef)> GetPersistantStorageInformationAsync<TProviderContext>(TProviderContext providerContext) where TProviderContext : MediaPickerStorageProviderContext;
        /// <summary>
        /// checks if the currnet user or the user passed in provider context has write permission to the storage location
        /// </summary>
        /// <typeparam name="TProviderContext">The actual type of the provider context.</typeparam>
        /// <param name="providerContext">Instance of <see cref="MediaPickerStorageProviderContext"/></param>
        ValueTask<bool> CheckUserWritePermissionAsync<TProviderContext>(TProviderContext providerContext) where TProviderContext : MediaPickerStorageProviderContext;
        /// <summary>
        /// checks if the currnet user or the user passed in provider context has update permission to the storage location
        /// </summary>
        /// <param name="imageToUpdate">The image to update</param>
        ValueTask<bool> CheckUserUpdatePermissionAsync(MediaPickerPersistedImage imageToUpdate);
        /// <summary>
        /// checks if the currnet user or the user passed in provider context has read permission to the storage location
        /// </summary>
        /// <param name="imageToRead">The image to read</param>
        ValueTask<bool> CheckUserReadPermissionAsync(MediaPickerPersistedImage imageToRead);
    }

    /// <summary>
    /// Mediapicker media storage service generic interface
    /// </summary>
    /// <typeparam name="TypeImageRef">Type of the image ref.</typeparam>
    /// <typeparam name="TypeStreamResult">Return type of the rendition getter</typeparam>
    public interface IMediaPickerStorageServiceBase<TypeImageRef, TypeStreamResult>
        where TypeImageRef : IMediaPickerImageRef
    {
        /// <summary>
        /// Adds a new imaget to the storage
        /// </summary>
        /// <typeparam name="TProviderContext">The actual type of the provider context.</typeparam>
        /// <param name="originalImage">Instance of image to add to storage</param>
        /// <param name="providerContext">Instance of provider context</param>
        ValueTask<MediaPickerImage> AddNewImageAsync<TProviderContext>(MediaPickerBase64Image originalImage, TProviderContext providerContext) where TProviderContext : MediaPickerStorageProviderContext, new();
        /// <summary>
        /// Adds a new image to the storage
        /// </summary>
        /// <typeparam name="TProviderContext">The actual type of the provider context.</typeparam>
        /// <param name="originalImage">Instance of image to add to storage</param>
        /// <param name="providerContext">Instance of provider context</param>
        /// <param name="transformedImage">The transformed image to add.</param>
        /// <param name="renditionData">The renditions to add</param>
        ValueTask<MediaPickerImage> AddNewImageAsync<TProviderContext>(MediaPickerBase64Image originalImage, TProviderContext providerContext, MediaPickerTransformedBase64Image transformedImage = null, List<MediaPickerRenditionData> renditionData = null) where TProviderContext : MediaPickerStorageProviderContext, new();
        /// <summary>
        /// Update image in storage
        /// </summary>
        /// <param name="mediaPickerImage">The instance of image to update</param>
        /// <param name="transformedImage">The transformed image to update</param>
        /// <param name="renditionData">The renditions to update</param>
        ValueTask<MediaPickerImage> UpdateImageAsync(TypeImageRef mediaPickerImage, MediaPickerTransformedBase64Image transformedImage, List<MediaPickerRenditionData> renditionData);
        /// <summary>
        /// Copies an already-existing image to this service.
        /// </summary>
        /// <param name="sourceMediaPickerImage">The instance of media picker image to copy</param>
        /// <typeparam name="TTargetProviderContext">The actual type of the provider context.</typeparam>
        /// <param name="targetProviderContext">The target provider context</param>
        ValueTask<MediaPickerImage> CopyImageAsync<TTargetProviderContext>(TypeImageRef sourceMediaPickerImage, TTargetProviderContext targetProviderContext) where TTargetProviderContext : MediaPickerStorageProviderContext, new();
        /// <summary>
        /// Remove image from media picker and storage
        /// </summary>
        /// <param name="imageToRemove">The instance of image to remove</param>
        ValueTask<MediaPickerImage> RemoveImageAsync(TypeImageRef imageToRemove);
        /// <summary>
        /// Returns the image based on possible renditions and is based on the rendition id and scaling id
        /// </summary>
        /// <param name="mediaPickerImage">The instance of image to get</param>
        /// <param name="rendition">The rendition id</param>
        /// <param name="scalingId">The scaling id</param>
        ValueTask<TypeStreamResult> GetImageAsync(TypeImageRef mediaPickerImage, int? rendition, int? scalingId);
        /// <summary>
        /// Get the original image.
        /// </summary>
        /// <param name="mediaPickerImage">The instance of image to get</param>
        ValueTask<TypeStreamResult> GetOriginalImageAsync(TypeImageRef mediaPickerImage);
        /// <summary>
        /// Ensure the image renditions. This function is normally used when adding or updating new ratios and scalings.
        /// </summary>
        /// <param name="mediaPickerImage">The instance of image to ensure rendition for</param>
        ValueTask EnsureRenditionsAsync(TypeImageRef mediaPickerImage);
    }
}

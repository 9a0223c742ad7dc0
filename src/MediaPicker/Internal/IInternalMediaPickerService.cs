using Calrara.Fx.Models.MediaPicker;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;

namespace Calrara.Fx.MediaPicker.Internal
{
    /// <summary>
    /// This is an interface only used internally in the MediaPickerServices, it is used to avoid circular dependancies,
    /// is also contains methods used internally that should not be exposed outside of the MediaPickerService service.
    /// </summary>
    public interface IInternalMediaPickerService : IMediaPickerServiceBase
    {
        /// <summary>
        /// Adds a persistant image with its meta information
        /// </summary>
        /// <param name="calraraServiceId">Id of the calrara service that added the persisited image</param>
        /// <param name="mediaPickerImageDetail">The detailed information of image to add</param>
        /// <param name="imageMetadata">Image meta data information to add</param>
        ValueTask<MediaPickerImage> AddPersistedImageInformationAsync(Guid calraraServiceId, MediaPickerPersistedImageInformation mediaPickerImageDetail, IList<MediaPickerImageMetadata> imageMetadata);

        /// <summary>
        /// Removes a singel persited image. This function will take care of removal of references in MediaPickerImageMetaData and along with the storage service object.
        /// Please note that this might not be a complete removal, the parent-child information will still live.
        /// </summary>
        /// <param name="mediaPickerImageId">Identifier of the image to remove.</param>
        ValueTask<MediaPickerImage> RemovePersistedImageAsync(int mediaPickerImageId);
    }
}

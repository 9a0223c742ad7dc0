using Calrara.Fx.Models.ImageProcessing;
using Calrara.Fx.Models.WebImage;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Calrara.Fx.ImageProcessing
{
    /// <summary>
    /// Resizes, crops and validates images. The methods that return a MemoryStream hand ownership
    /// to the caller, who must dispose it. CropImageByRatioAsync centres the crop on the given x
    /// and y and also returns the crop area it used. The Base64 variants return the encoded image
    /// along with its width and height.
    /// </summary>
    public interface IImageProcessingService
    {
        /// <summary>
        /// This method can be used to resize stream images asynchronously and return image result and format.
        /// </summary>
        ValueTask<Tuple<MemoryStream, string>> ResizeImage(Stream imageStream, ScalingSettings scalingSettings);

        /// <summary>
        /// This method can be used to crop an image and save under <paramref name="targetFilePath"/>
        /// </summary>
        ValueTask CropAndSaveImageFileAsync(string sourceFilePath, string targetFilePath, CropArea cropArea);

        /// <summary>
        /// This method can be used to crop an image with CropArea properties.
        /// </summary>
        ValueTask<MemoryStream> CropImageAsync (string sourceFilePath, CropArea cropArea);

        /// <summary>
        /// This method can be used to crop an image where the x* and y* will be the center of the cropped image.
        /// </summary>
        ValueTask<Tuple<MemoryStream, CropArea>> CropImageByRatioAsync(string sourceFilePath, int x, int y);

        /// <summary>
        /// This method can be used to resize stream image asynchronously and return image as base64 string, width and height.
        /// </summary>
        ValueTask<ImageDataInfo> ResizeImageAsBase64String(Stream imageStream, ScalingSettings scalingSettings);

        /// <summary>
        /// This method can be used to crop stream image asynchronously and return image as base64 string, width and heigth.
        /// </summary>
        ValueTask<ImageDataInfo> CropImageAsBase64String(Stream imageStream, int width, int height, int x, int y);

        /// <summary>
        /// This method can be used to validate image format in stream
        /// </summary>
        bool ValidateFileType(string imageFormat);
    }
}

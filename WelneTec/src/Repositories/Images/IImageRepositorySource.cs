using System;
using System.Collections.Generic;
using System.IO;

namespace WelneTec.Repositories.Images
{
    /// <summary>
    /// Stores images as streams under string keys.
    /// </summary>
    public interface IImageRepositorySource
    {
        /// <summary>
        /// Get the image under this key
        /// </summary>
        Stream GetImage(String Key);

		/// <summary>
		/// Use this instead of GetImage when the key may be absent, to avoid an error.
		/// </summary>
		Boolean TryGetImage(String Key,out Stream Data);

        /// <summary>
        /// Save image with the specified key, if key not exsit then new image is added, else old image is replaced
        /// </summary>
        void SetImage(String Key, Stream Data);

        
        void DeleteImage(String Key);

        List<String> GetImageKeys();
        /// <summary>
        /// Call this with the key and stream once done with a stream returned here, so the store
        /// can release it.
        /// </summary>
        void ReleaseStream(String Key, Stream Data);
    }
}

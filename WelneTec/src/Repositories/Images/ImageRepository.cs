using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;

namespace WelneTec.Repositories.Images
{
    /// <summary>
    /// A singleton that contains methods needed to manage the images, such as logos or watermarks, for the application. It exposes three methods: (1) SetImage checks that a file holds a valid image and then stores it in the image source.
    /// (2) GetImage returns a stored image as a BitmapSource for use in reporting, and (3) DeleteImage which does exactly what it sounds like.
    /// </summary>
    public class ImageRepository
    {
        private IImageRepositorySource imageSource;
        private static ImageRepository instance;

        /// <summary>
        /// Lets another IImageRepositorySource be supplied instead of the shared directory used by
        /// Current.
        /// </summary>
        public ImageRepository(IImageRepositorySource ImageRepositorySource)
        {
            imageSource = ImageRepositorySource;
        }

        static ImageRepository()
        {
            // The static constructor builds the shared instance once. It is rooted at a LorlaLia
            // folder under the machine-wide common application data folder, so every user of the
            // machine sees the same images.
            instance = new ImageRepository(new DirectoryImageRepositorySource(System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "LorlaLia")));
        }

        public static ImageRepository Current
        {
            get { return instance; }
        }

        public BitmapSource GetImage(string Key)
        {
            Stream imageStream;
            if (imageSource.TryGetImage(Key, out imageStream))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole stream inside EndInit. Because of that, the stream can
                // be handed back to the source on the next line and the bitmap stays usable.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = imageStream;
                bitmap.EndInit();
                imageSource.ReleaseStream(Key, imageStream);
                return bitmap;
            }
            else
            {
                // An unknown key yields an empty BitmapImage rather than null, so callers always
                // get an object back.
                return new BitmapImage();
            }
        }

        public void SetImage(string Key, string Path)
        {
            FileInfo file = new FileInfo(Path);
            if (file.Exists)
            {
                Stream imageStream = file.OpenRead();
                try
                {
                    // The frame is decoded only as a check. Any content WPF cannot decode throws
                    // here, and the error is reported as an invalid image with the decoder's
                    // message appended.
                    BitmapFrame frame = BitmapFrame.Create(imageStream);
                }
                catch (Exception e)
                {
                    // The file handle is closed before rethrowing so a rejected file is not left
                    // open.
                    imageStream.Close();
                    throw new Exception(WelneTec.Properties.Resources.InvalidImage + WelneTec.Properties.Resources.Separator + e.Message);
                }

                try
                {
                    imageSource.SetImage(Key, imageStream);
                }
                finally
                {
                    imageStream.Close();
                }
            }
            else
            {
                // The path does not name an existing file, so nothing is stored.
                throw new Exception(WelneTec.Properties.Resources.Source + " " + WelneTec.Properties.Resources.ImageDoesntExist);
            }
        }

        public void DeleteImage(string Key)
        {
            imageSource.DeleteImage(Key);
        }

        /// <summary>
        /// Maps a decoder type to an encoder of the same format. Icon and late-bound decoders fall
        /// back to BMP, and any other decoder throws.
        /// </summary>
        private BitmapEncoder GetFormatFromDecoder(BitmapDecoder decoder)
        {
            if (decoder is BmpBitmapDecoder)
                return new BmpBitmapEncoder();
            if (decoder is GifBitmapDecoder)
                return new GifBitmapEncoder();
            if (decoder is IconBitmapDecoder)
                return new BmpBitmapEncoder();
            if (decoder is JpegBitmapDecoder)
                return new JpegBitmapEncoder();
            if (decoder is LateBoundBitmapDecoder)
                return new BmpBitmapEncoder();
            if (decoder is PngBitmapDecoder)
                return new PngBitmapEncoder();
            if (decoder is TiffBitmapDecoder)
                return new TiffBitmapEncoder();
            if (decoder is WmpBitmapDecoder)
                return new WmpBitmapEncoder();
            
            throw new Exception(WelneTec.Properties.Resources.UnrecognizedImageFormat);
        }
    }
}

/*
 * Stamps a logo onto a picture, re-encodes it as JPEG, turns streams into bytes or bitmaps, and
 * writes picture bytes under a root folder. StreamToImage returns a fresh Bitmap, which is a
 * surface that Graphics.FromImage can draw on. The upload helpers return the path below the root
 * rather than the full path, so callers keep a link that does not depend on where the root sits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Anywhere2Go.Library
{
    /// <summary>Draws the watermark picture and the date the picture was taken onto a picture.</summary>
    public class ImageAddWaterMark
    {
        private readonly string _watermarkPath;
        private readonly DateTime? _dateTaken;

        public ImageAddWaterMark(string watermarkPath, DateTime? dateTaken, string imageType)
        {
            _watermarkPath = watermarkPath;
            _dateTaken = dateTaken;
        }

        /// <summary>
        /// Must be set before BytesWatermark is read. The getter draws onto this image in place, so
        /// reading it twice stamps the picture twice.
        /// </summary>
        public System.Drawing.Image FileImage { get; set; }

        public byte[] BytesWatermark
        {
            get
            {
                // The text height is a thirtieth of the picture height with an 8-pixel floor: a
                // 600-pixel-high picture gets 20 px, and a 150-pixel one gets 8 instead of 5.
                using (var graphics = Graphics.FromImage(FileImage))
                using (var watermark = System.Drawing.Image.FromFile(_watermarkPath))
                using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(FileImage.Height / 30, 8), GraphicsUnit.Pixel))
                {
                    // The logo is scaled to a quarter of the picture width and keeps its aspect
                    // ratio. A 400×100 logo on an 800-wide picture becomes 200 wide and
                    // 100*200/400 = 50 high; multiplying before dividing keeps integer precision.
                    int width = FileImage.Width / 4;
                    int height = watermark.Height * width / watermark.Width;
                    graphics.DrawImage(watermark, FileImage.Width - width, FileImage.Height - height, width, height);
                    if (_dateTaken.HasValue)
                        graphics.DrawString(_dateTaken.Value.ToString("yyyy-MM-dd HH:mm:ss"), font, Brushes.Yellow, 4, 4);
                }
                // The save runs after the Graphics is disposed, so all drawing is done. The output
                // is always JPEG, whatever the source format was.
                using (var stream = new MemoryStream())
                {
                    FileImage.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }
    }
}

namespace Anywhere2Go.Library.Image
{
    public static class ImageTransformer
    {
        public static byte[] RealStreamToBytes(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                // Copies from the stream's current position to its end.
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static System.Drawing.Image StreamToImage(Stream stream, bool useEmbeddedColorManagement)
        {
            // Copying into a new Bitmap detaches the result from the stream, which
            // Image.FromStream otherwise needs to keep open.
            return new Bitmap(System.Drawing.Image.FromStream(stream, useEmbeddedColorManagement));
        }
    }
}

namespace Anywhere2Go.Library.Upload
{
    /// <summary>Saves pictures under a folder of the settings; the link returned is the path below that folder.</summary>
    public static class UploadImage
    {
        public static string Upload(byte[] bytes, string taskId, string pictureTypeId, string rootFolder, string dir)
        {
            // dir is joined by plain concatenation, so it must end with a separator. For example,
            // dir "task/", task "T1" and type "P2" give "task/T1/P2_" plus 32 hex digits plus
            // ".jpg", a new name for every upload.
            return Save(bytes, rootFolder, dir + taskId + "/" + pictureTypeId + "_" + Guid.NewGuid().ToString("N") + ".jpg");
        }

        public static string UploadAccount(byte[] bytes, string accId, string rootFolder, string dir, string fileName)
        {
            // With an empty fileName the name is random. Otherwise the same account and fileName
            // always map to one file, which the next upload overwrites.
            return Save(bytes, rootFolder, dir + accId + "_" + (string.IsNullOrEmpty(fileName) ? Guid.NewGuid().ToString("N") : fileName) + ".jpg");
        }

        private static string Save(byte[] bytes, string rootFolder, string link)
        {
            string path = Path.Combine(rootFolder, link);
            // Missing folders are created first. WriteAllBytes replaces any existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return link;
        }
    }
}

// Stand-in for ImageResizer (not served): the image builder, its job and its instructions, as the
// web app calls them (maxwidth, maxheight, width, height and format), done with System.Drawing.
namespace ImageResizer
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Web;

    /// <summary>
    /// Resize instructions read from a query string such as "maxwidth=120&amp;maxheight=120&amp;format=jpg".
    /// </summary>
    public class Instructions : NameValueCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Instructions"/> class.
        /// </summary>
        /// <param name="queryString">The instructions as a query string.</param>
        public Instructions(string queryString)
            : base(HttpUtility.ParseQueryString(queryString ?? string.Empty))
        {
        }

        /// <summary>
        /// Gets a number the instructions hold, or null.
        /// </summary>
        /// <param name="name">The key.</param>
        /// <returns>The number or null.</returns>
        public int? GetInt(string name)
        {
            int value;
            return int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }
    }

    /// <summary>
    /// One resize: where the image comes from, where it goes and how it is resized.
    /// </summary>
    public class ImageJob
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageJob"/> class that closes the source
        /// when done and writes to the destination path as given.
        /// </summary>
        /// <param name="source">The image stream.</param>
        /// <param name="dest">The path written.</param>
        /// <param name="instructions">The instructions.</param>
        public ImageJob(Stream source, string dest, Instructions instructions)
            : this(source, dest, instructions, true, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageJob"/> class.
        /// </summary>
        /// <param name="source">The image stream.</param>
        /// <param name="dest">The path written.</param>
        /// <param name="instructions">The instructions.</param>
        /// <param name="disposeSource">Whether the source is closed when done.</param>
        /// <param name="addFileExtension">Whether the format's extension is added to the path.</param>
        public ImageJob(Stream source, string dest, Instructions instructions, bool disposeSource, bool addFileExtension)
        {
            this.Source = source;
            this.Dest = dest;
            this.Instructions = instructions;
            this.DisposeSourceObject = disposeSource;
            this.AddFileExtension = addFileExtension;
        }

        /// <summary>Gets or sets the image stream.</summary>
        public Stream Source { get; set; }

        /// <summary>Gets or sets the path written.</summary>
        public string Dest { get; set; }

        /// <summary>Gets or sets the instructions.</summary>
        public Instructions Instructions { get; set; }

        /// <summary>Gets or sets a value indicating whether the source is closed when done.</summary>
        public bool DisposeSourceObject { get; set; }

        /// <summary>Gets or sets a value indicating whether the format's extension is added to the path.</summary>
        public bool AddFileExtension { get; set; }

        /// <summary>Gets the path the image was written to.</summary>
        public string FinalPath { get; internal set; }
    }

    /// <summary>
    /// Runs resize jobs.
    /// </summary>
    public class ImageBuilder
    {
        private static readonly ImageBuilder Instance = new ImageBuilder();

        /// <summary>
        /// Gets the builder.
        /// </summary>
        public static ImageBuilder Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// Reads the image, fits it within the maximum (or given) size keeping its aspect ratio,
        /// and saves it in the asked format (else the source's).
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>The job, with its final path.</returns>
        public ImageJob Build(ImageJob job)
        {
            try
            {
                using (var image = Image.FromStream(job.Source))
                {
                    var size = Fit(image.Width, image.Height, job.Instructions);
                    var format = Format(job.Instructions["format"], image.RawFormat);
                    var path = job.Dest;
                    if (job.AddFileExtension)
                    {
                        path += "." + Extension(format);
                    }

                    using (var resized = new Bitmap(size.Width, size.Height))
                    {
                        using (var graphics = Graphics.FromImage(resized))
                        {
                            if (format.Equals(ImageFormat.Jpeg))
                            {
                                graphics.Clear(Color.White);
                            }

                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(image, 0, 0, size.Width, size.Height);
                        }

                        resized.Save(path, format);
                    }

                    job.FinalPath = path;
                }
            }
            finally
            {
                if (job.DisposeSourceObject)
                {
                    job.Source.Dispose();
                }
            }

            return job;
        }

        private static Size Fit(int width, int height, Instructions instructions)
        {
            var maxWidth = instructions.GetInt("maxwidth") ?? instructions.GetInt("width");
            var maxHeight = instructions.GetInt("maxheight") ?? instructions.GetInt("height");
            double scale = 1;
            if (maxWidth.HasValue && width > maxWidth.Value)
            {
                scale = Math.Min(scale, (double)maxWidth.Value / width);
            }

            if (maxHeight.HasValue && height > maxHeight.Value)
            {
                scale = Math.Min(scale, (double)maxHeight.Value / height);
            }

            return new Size(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
        }

        private static ImageFormat Format(string name, ImageFormat original)
        {
            switch ((name ?? string.Empty).ToLowerInvariant())
            {
                case "jpg":
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "png":
                    return ImageFormat.Png;
                case "gif":
                    return ImageFormat.Gif;
                default:
                    return original.Equals(ImageFormat.Png) || original.Equals(ImageFormat.Gif) ? original : ImageFormat.Jpeg;
            }
        }

        private static string Extension(ImageFormat format)
        {
            return format.Equals(ImageFormat.Png) ? "png" : format.Equals(ImageFormat.Gif) ? "gif" : "jpg";
        }
    }
}

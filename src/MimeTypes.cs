using System;
using System.IO;
using System.Collections.Generic;

namespace CaptchaService
{
    /// <summary>
    /// Provides mapping from file extensions to MIME types.
    /// </summary>
    public static class MimeTypes
    {
        private static Dictionary<string, string> mimeTypes =
        new Dictionary<string, string>
        {
            { ".manifest",      "application/manifest" },
            { ".xbap",          "application/x-ms-xbap" },
            { ".deploy",        "application/octet-stream" },
            { ".application",   "application/x-ms-application" },
            { ".xps",           "application/vnd.ms-xpsdocument" },
            { ".xaml",           "application/xaml+xml" }, // no true standard for this extension
            { ".png",           "image/png" },
            { ".svg",           "image/svg+xml" }
        };

        /// <summary>
        /// Gets the MIME type for a file.
        /// </summary>
        /// <param name="fileName">File name to look up.</param>
        /// <returns>The MIME type pertaining to the specified file, or <b>null</b> if there is no known MIME type for the file.</returns>
        public static string GetMimeType(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(StringPool.PooledString196());

            string extension = Path.GetExtension(fileName);

            return GetMimeTypeByExtension(extension);
        }

        /// <summary>
        /// Gets the MIME type for a given file extension.
        /// </summary>
        /// <param name="extension">File extension to look up.</param>
        /// <returns>The MIME type pertaining to the extension, or <b>null</b> if there is no known MIME type for the extension.</returns>
        public static string GetMimeTypeByExtension(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException(StringPool.PooledString197());

            string key = extension.ToLowerInvariant();
            if (mimeTypes.ContainsKey(key))
                return mimeTypes[key];
            else
                return null;
        }
    }
}

/*
 * Key/value parameter types: stream with file name, or string with URL-encoding flag.
 */
namespace SeldaLor.Services.Core.Common {
    using Windows.Storage.Streams;

    internal abstract class MultipartParameter {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    internal class StreamParameter : MultipartParameter {
        /// <summary>
        /// Hides the base string Value; which one is read depends on the reference's static type.
        /// </summary>
        public IRandomAccessStreamWithContentType Value { get; set; }

        public string FileName { get; set; }
    }


    internal class StringParameter : MultipartParameter {
        public bool UrlEncoded { get; set; }
    }
}

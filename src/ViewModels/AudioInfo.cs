using System.IO;
using System.Security.Cryptography;

namespace Benchmark.ViewModels {
    internal readonly struct AudioInfo {
        /// <summary>
        /// The whole file is read to hash it. An MD5 digest is 16 bytes, the exact size a Guid takes.
        /// </summary>
        public AudioInfo(string path) {
            name = Path.GetFileName(path);
            // The length is read before hashing, while the stream is still at offset 0.
            // ComputeHash then reads the whole file.
            using (var st = File.OpenRead(path)) {
                length = st.Length;
                using (MD5 md5 = MD5.Create()) {
                    // An MD5 digest is 16 bytes, which is exactly the size the Guid constructor
                    // requires.
                    hash = new System.Guid(md5.ComputeHash(st));
                }
            }
        }
        public readonly string name;
        public readonly long length;
        public readonly System.Guid hash;
    }
}

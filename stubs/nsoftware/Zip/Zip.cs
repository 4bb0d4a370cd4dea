// Stand-in for /n software IPWorks Zip (nsoftware.IPWorksZip.Zip), handing on to SharpZipLib 1.4.2:
// Compress the listed Files into ArchiveFile (password with AES or ZipCrypto, comment), Scan an archive into Files
// (names without paths; every entry is read, so a wrong password or bad data throws), ExtractAll to ExtractToPath
// (an archive with an entry that would land outside it is refused), Reset. Progress is raised on the calling thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace nsoftware.IPWorksZip
{
    public class ZIPFile
    {
        /// <summary>compressedName = the name in the archive, decompressedName = the file on disk.</summary>
        public ZIPFile(string compressedName, string decompressedName) { CompressedName = compressedName; DecompressedName = decompressedName; }
        internal string CompressedName { get; }
        /// <summary>The file on disk; after Scan the entry's file name without any path.</summary>
        public string DecompressedName { get; }
    }

    public class ZipProgressEventArgs : EventArgs
    {
        public string FileName { get; internal set; }
    }

    public class Zip : Component
    {
        public string ArchiveFile { get; set; } = "";
        public string Password { get; set; } = "";
        public string ExtractToPath { get; set; } = "";
        public string ZipComment { get; set; } = "";
        /// <summary>0 = ZipCrypto (PKZip 2.0), 1 or 128 = AES-128, any other value (2, 3, 256) = AES-256.</summary>
        public int EncryptionAlgorithm { get; set; }
        public List<ZIPFile> Files { get; } = new List<ZIPFile>();

        public event EventHandler<ZipProgressEventArgs> Progress;

        public void Compress()
        {
            using (var zip = new ZipOutputStream(File.Create(ArchiveFile)))
            {
                zip.SetComment(ZipComment ?? "");
                if (!string.IsNullOrEmpty(Password)) zip.Password = Password;
                foreach (var f in Files)
                {
                    var entry = new ZipEntry(ZipEntry.CleanName(f.CompressedName)) { DateTime = File.GetLastWriteTime(f.DecompressedName) };
                    if (!string.IsNullOrEmpty(Password))
                        entry.AESKeySize = EncryptionAlgorithm == 0 ? 0 : EncryptionAlgorithm == 1 || EncryptionAlgorithm == 128 ? 128 : 256;
                    zip.PutNextEntry(entry);
                    using (var src = File.OpenRead(f.DecompressedName)) src.CopyTo(zip);
                    zip.CloseEntry();
                    Progress?.Invoke(this, new ZipProgressEventArgs { FileName = f.CompressedName });
                }
                zip.Finish();
            }
        }

        /// <summary>Reads the archive's comment and entries into ZipComment and Files.</summary>
        public void Scan()
        {
            Files.Clear();
            using (var zf = Open())
            {
                ZipComment = zf.ZipFileComment ?? "";
                foreach (ZipEntry e in zf)
                {
                    if (!e.IsFile) continue;
                    using (var s = zf.GetInputStream(e)) s.CopyTo(Stream.Null);
                    Files.Add(new ZIPFile(e.Name, Path.GetFileName(e.Name.Replace('\\', '/'))));
                }
            }
        }

        public void ExtractAll()
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(ExtractToPath) ? "." : ExtractToPath);
            string rootSlash = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (var zf = Open())
            {
                var targets = new List<KeyValuePair<ZipEntry, string>>();
                foreach (ZipEntry e in zf)
                {
                    string name = e.Name.Replace('\\', '/');
                    string target = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)));
                    if (Path.IsPathRooted(name) || !(target + Path.DirectorySeparatorChar).StartsWith(rootSlash, StringComparison.Ordinal))
                        throw new IOException("Refused: the entry '" + e.Name + "' would be extracted outside " + root + ".");
                    targets.Add(new KeyValuePair<ZipEntry, string>(e, target));
                }
                foreach (var t in targets)
                {
                    if (t.Key.IsDirectory) { Directory.CreateDirectory(t.Value); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(t.Value));
                    using (var src = zf.GetInputStream(t.Key))
                    using (var dst = File.Create(t.Value))
                        src.CopyTo(dst);
                    Progress?.Invoke(this, new ZipProgressEventArgs { FileName = t.Key.Name });
                }
            }
        }

        /// <summary>Clears the archive name, password, comment, paths, encryption choice and file list.</summary>
        public void Reset()
        {
            ArchiveFile = Password = ExtractToPath = ZipComment = "";
            EncryptionAlgorithm = 0;
            Files.Clear();
        }

        ZipFile Open()
        {
            var zf = new ZipFile(ArchiveFile);
            if (!string.IsNullOrEmpty(Password)) zf.Password = Password;
            return zf;
        }
    }
}

// Stand-in for ZipStorer, the outside single-file zip library that SelbeBex.Statics.ZipFileCompression calls
// (not served by any registry here). Only the members ZipFileCompression calls; the work is handed on to
// System.IO.Compression.ZipArchive.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace SelbeBex
{
    /// <summary>
    /// Hands each call to a ZipArchive that Create or Open makes and Close disposes, which finishes
    /// writing a created or updated archive.
    /// </summary>
    public class ZipStorer
    {
        public enum Compression { Store, Deflate }

        public class ZipFileEntry
        {
            public string FilenameInZip;
        }

        private ZipArchive _Archive;

        private ZipStorer(ZipArchive pArchive)
        {
            _Archive = pArchive;
        }

        /// <summary>
        /// The comment is ignored in this stub, unlike ZipStorer, which stores it as the zip file
        /// comment.
        /// </summary>
        public static ZipStorer Create(string pFileName, string pComment)
        {
            return new ZipStorer(ZipFile.Open(pFileName, ZipArchiveMode.Create));
        }

        public static ZipStorer Open(string pFileName, FileAccess pAccess)
        {
            return new ZipStorer(ZipFile.Open(pFileName, pAccess == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update));
        }

        public void AddFile(Compression pMethod, string pPathname, string pFilenameInZip, string pComment)
        {
            _Archive.CreateEntryFromFile(pPathname, pFilenameInZip.Replace('\\', '/'),
                pMethod == Compression.Store ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> lResult = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry lEntry in _Archive.Entries)
            {
                if (lEntry.Name.Length > 0) { lResult.Add(new ZipFileEntry { FilenameInZip = lEntry.FullName }); }
            }
            return lResult;
        }

        public bool ExtractFile(ZipFileEntry pEntry, string pFileName)
        {
            ZipArchiveEntry lEntry = _Archive.GetEntry(pEntry.FilenameInZip);
            if (lEntry == null) { return false; }
            string lDir = Path.GetDirectoryName(pFileName);
            if (!string.IsNullOrEmpty(lDir)) { Directory.CreateDirectory(lDir); }
            lEntry.ExtractToFile(pFileName, true);
            return true;
        }

        public void Close()
        {
            _Archive.Dispose();
        }
    }
}

/*
 * Builds and extracts ZIP archives with ZipStorer. The compress methods first create the archive's
 * folder if it is missing. They then either replace an existing archive or, with pAppend, open it
 * for writing, add Deflate entries and close the storer. Folder compression walks the tree
 * recursively through AddFolderOnZip and names each entry by its path relative to the folder,
 * optionally under the folder's own name. Extraction maps each entry under the destination folder
 * and skips any entry whose path resolves outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SelbeBex.Statics
{
    public static class ZipFileCompression
    {
        /// <summary>
        /// This overload always replaces any existing archive.
        /// </summary>
        public static void CompressFiles(String pZipFullFileName, params String[] pFiles)
        {
            try
            {
                ZipFileCompression.CompressFiles(pZipFullFileName, false, pFiles);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void CompressFiles(String pZipFullFileName, Boolean pAppend, params String[] pFiles)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(pZipFullFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pZipFullFileName));
                }

                ZipStorer lZipStorer;
                // Without pAppend, an existing archive is deleted first, so the result holds only
                // this call's files. With pAppend, the existing file is opened for writing and the
                // new entries join the old ones.
                if (File.Exists(pZipFullFileName))
                {
                    if (!pAppend)
                    {
                        File.Delete(pZipFullFileName);
                        lZipStorer = ZipStorer.Create(pZipFullFileName, "");
                    }
                    else
                    {
                        lZipStorer = ZipStorer.Open(pZipFullFileName, FileAccess.Write);
                    }
                }
                else
                {
                    lZipStorer = ZipStorer.Create(pZipFullFileName, "");
                }

                for (int i = 0; i < pFiles.Length; i++)
                {
                    // Entries keep only the file name, so files from different folders all land at
                    // the archive root; C:\a\x.txt is stored as x.txt.
                    lZipStorer.AddFile(ZipStorer.Compression.Deflate, pFiles[i], Path.GetFileName(pFiles[i]), "");
                }

                lZipStorer.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Defaults are to replace any existing archive and to store entries under the folder's own
        /// name.
        /// </summary>
        public static void CompressFolder(String pZipFullFileName, String pFolderPath)
        {
            try
            {
                ZipFileCompression.CompressFolder(pZipFullFileName, false, pFolderPath, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void CompressFolder(String pZipFullFileName, String pFolderPath, Boolean pIncludeFolderName)
        {
            try
            {
                ZipFileCompression.CompressFolder(pZipFullFileName, false, pFolderPath, pIncludeFolderName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void CompressFolder(String pZipFullFileName, Boolean pAppend, String pFolderPath, Boolean pIncludeFolderName)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(pZipFullFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pZipFullFileName));
                }

                ZipStorer lZipStorer;
                if (File.Exists(pZipFullFileName))
                {
                    if (!pAppend)
                    {
                        File.Delete(pZipFullFileName);
                        lZipStorer = ZipStorer.Create(pZipFullFileName, "");
                    }
                    else
                    {
                        lZipStorer = ZipStorer.Open(pZipFullFileName, FileAccess.Write);
                    }
                }
                else
                {
                    lZipStorer = ZipStorer.Create(pZipFullFileName, "");
                }
                String lFirstFolder = "";

                // With pIncludeFolderName, compressing C:\data\logs stores logs\a.txt and
                // logs\sub\b.txt. Without it, the same files become a.txt and sub\b.txt.
                if (pIncludeFolderName)
                {
                    DirectoryInfo lFolderInfo = new DirectoryInfo(pFolderPath);
                    lFirstFolder = lFolderInfo.Name;
                }

                // The walk starts with an empty relative folder, which stands for the root of
                // pFolderPath.
                AddFolderOnZip(pFolderPath, "", ref lZipStorer, lFirstFolder);

                lZipStorer.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void DecompressZipFile(String pZipFullFileName, String pDestinationPath)
        {
            try
            {
                if (!Directory.Exists(pDestinationPath))
                {
                    Directory.CreateDirectory(pDestinationPath);
                }

                ZipStorer lZipstorer = ZipStorer.Open(pZipFullFileName, FileAccess.Read);

                List<ZipStorer.ZipFileEntry> lEntryList = lZipstorer.ReadCentralDir();

                String lFilePath;
                // The root gets exactly one trailing separator so that the prefix test below
                // cannot accept a sibling folder. With root C:\out\, the path C:\out2\f.txt does
                // not match, while C:\out\f.txt does.
                String lDestinationRoot = Path.GetFullPath(pDestinationPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                foreach (ZipStorer.ZipFileEntry lEntry in lEntryList)
                {
                    // Both kinds of slash in the entry name are mapped to the platform separator.
                    // GetFullPath then resolves '..' segments before the check, so an entry named
                    // ..\x.txt resolves to the destination's parent folder.
                    lFilePath = Path.GetFullPath(Path.Combine(pDestinationPath, lEntry.FilenameInZip).Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar));
                    // Entries that resolve outside the destination are skipped without any error.
                    // The comparison is ordinal, so it is case-sensitive.
                    if (!lFilePath.StartsWith(lDestinationRoot, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    lZipstorer.ExtractFile(lEntry, lFilePath);
                }

                lZipstorer.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds the folder pFolder, given relative to pBaseFolder with "" for the root, along with
        /// all its subfolders. Each entry name is pFirstFolder, then the relative folder, then the
        /// file name, joined with backslashes.
        /// </summary>
        private static void AddFolderOnZip(String pBaseFolder, String pFolder, ref ZipStorer pZip, String pFirstFolder)
        {
            try
            {
                String lCompleteFolder = "";
                String lFolder = "";
                if (pFolder != "")
                {
                    lCompleteFolder = Path.Combine(pBaseFolder, pFolder);
                    lFolder = pFolder + "\\";
                }
                else
                {
                    lCompleteFolder = pBaseFolder;
                }

                // Adds the trailing backslash to the prefix once. In deeper calls the prefix
                // already ends with one and is left as it is.
                if (pFirstFolder != "" && pFirstFolder[pFirstFolder.Length - 1] != '\\')
                {
                    pFirstFolder += "\\";
                }

                String[] Files = Directory.GetFiles(lCompleteFolder);
                String[] Folders = Directory.GetDirectories(lCompleteFolder);

                // A folder's files are added before the walk descends into its subfolders. Only
                // files become entries, so a folder with no files anywhere below it leaves no
                // trace in the archive.
                for (int i = 0; i < Files.Length; i++)
                {
                    pZip.AddFile(ZipStorer.Compression.Deflate, Files[i], pFirstFolder + lFolder + Path.GetFileName(Files[i]), "");
                }
                for (int i = 0; i < Folders.Length; i++)
                {
                    DirectoryInfo lFolderInfo = new DirectoryInfo(Folders[i]);
                    // Subfolders are passed relative to the base, for example sub and then
                    // sub\deeper, so entry names never contain the base path itself.
                    AddFolderOnZip(pBaseFolder, lFolder + lFolderInfo.Name, ref pZip, pFirstFolder);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

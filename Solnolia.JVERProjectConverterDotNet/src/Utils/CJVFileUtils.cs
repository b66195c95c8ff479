/*
 * Provides the file-system steps of a conversion: copying a project tree into a working copy,
 * deleting a named subdirectory, and mapping image resource paths into the new working directory
 * and copying them there. Each helper reports progress and caught exceptions through the shared
 * CJVConversionLogger, and also traces exceptions. Read-only flags are cleared before a tree is
 * copied or deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.XMLConverter;
using System.ComponentModel;

namespace Solnolia.JVERProjectConverterDotNet.Utils
{
    internal static class CJVFileUtils
    {
        /// <summary>
        /// Returns without doing anything when the source is missing. Read-only flags are cleared
        /// on the whole source tree before copying, at every level of the recursion.
        /// </summary>
        public static void CreateWorkingCopy(string strSourceDirectory, string strTargetDirectory, bool bOverwriteExisting)
        {
            if (false == Directory.Exists(strSourceDirectory))
            {
                return;
            }

            DirectoryInfo sourceDirInfo = new DirectoryInfo(strSourceDirectory);
            DirectoryInfo targetDirInfo = new DirectoryInfo(strTargetDirectory);

            //Alle ReadOnly Attribute entfernen ---------------------------------
            sourceDirInfo.EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                .Where(f => f.Attributes.HasFlag(FileAttributes.ReadOnly))
                .All(f => { f.Attributes ^= FileAttributes.ReadOnly; return true; });

            //Anlegen des Zielverzeichnis ---------------------------------
            var Log = CJVConversionLogger.Instance();
            // The message is logged before the directory is created, so it appears even when
            // creation fails.
            Log.Log(JVConversionItem.Utility, JVMessagetype.Message, string.Format(ResMsg.NEW_WORKING_COPY_CREATED, targetDirInfo.Name));

            try
            {
                if (false == targetDirInfo.Exists)
                {
                    targetDirInfo.Create();
                }
            }
            catch (SystemException x)
            {
                Log.Log(JVConversionItem.Utility, JVMessagetype.Exception, x.ToString());
                Trace.WriteLine(x.ToString());
                // If the target cannot be created, this level and its subdirectories are skipped.
                return;
            }


            // Kopiere alle Dateien ....
            foreach (var subFileInfo in sourceDirInfo.GetFiles())
            {
                try
                {
                    // When bOverwriteExisting is false, a file already in the target raises
                    // IOException; it is logged and the loop goes on with the next file.
                    subFileInfo.CopyTo(Path.Combine(targetDirInfo.FullName, subFileInfo.Name), bOverwriteExisting);
                }
                catch (IOException x)
                {
                    Log.Log(JVConversionItem.Utility, JVMessagetype.Exception, x.ToString());
                    Trace.WriteLine(x.ToString());
                }
                catch(Exception ex)
                {
                    Log.Log(JVConversionItem.Utility, JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
            }

            // .... und SubVerzeichnisse rekursiv kopieren
            foreach (var subDirInfo in sourceDirInfo.GetDirectories())
            {
                // Skipping a subdirectory that equals the target stops a target placed directly
                // inside the source from being copied into itself, as for source A with target
                // A\W.
                string strTargetDir = targetDirInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);
                string strSourceDir = subDirInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);
                if (false == strTargetDir.Equals(strSourceDir, StringComparison.OrdinalIgnoreCase))
                {
                    // The target subdirectory is created before recursing, so the recursive call
                    // finds it already there.
                    DirectoryInfo subTargetDirInfo = targetDirInfo.CreateSubdirectory(subDirInfo.Name);
                    CreateWorkingCopy(subDirInfo.FullName, subTargetDirInfo.FullName, bOverwriteExisting);
                }
            }
        }

        /// <summary>
        /// Deletes only the first direct subdirectory whose name equals strPattern, ignoring case;
        /// deeper levels are not searched.
        /// </summary>
        public static void RemoveDirectory(string strSourceDirectory, string strPattern, JVConversionItem eConversionItem)
        {
            if (!Directory.Exists(strSourceDirectory))
            {
                return;
            }

            var xLog = CJVConversionLogger.Instance();

            DirectoryInfo sourceDirInfo = new DirectoryInfo(strSourceDirectory);
            foreach (DirectoryInfo subDirInfo in sourceDirInfo.GetDirectories())
            {
                if (subDirInfo.Name.Equals(strPattern, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        //Alle ReadOnly Attribute entfernen ---------------------------------
                        subDirInfo.EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                            .Where(f => f.Attributes.HasFlag(FileAttributes.ReadOnly))
                            .All(f => { f.Attributes ^= FileAttributes.ReadOnly; return true; });

                        // Flags are cleared first because a recursive Directory.Delete fails on
                        // read-only files.
                        Directory.Delete(subDirInfo.FullName, true);
                        xLog.Log(eConversionItem, JVMessagetype.Message, string.Format(ResMsg.REMOVE_DIRECTORY, subDirInfo.FullName));
                    }
                    catch (IOException x)
                    {
                        xLog.Log(eConversionItem, JVMessagetype.Exception, x.ToString());
                        Trace.WriteLine(x.ToString());
                    }
                    catch (UnauthorizedAccessException x)
                    {
                        xLog.Log(eConversionItem, JVMessagetype.Exception, x.ToString());
                        Trace.WriteLine(x.ToString());
                    }
                    // The loop stops after the first matching directory, whether or not the delete
                    // succeeded.
                    break;
                }
            }
        }

        /// <summary>
        /// Line breaks and tabs separate entries; spaces do not, so paths that contain spaces stay
        /// whole.
        /// </summary>
        private static readonly char[] _splitChars = new char[] { '\r', '\n', '\t' };
        private static readonly char[] _trimChars = new char[] { ' ', '\r', '\n', '\t' };

        /// <summary>
        /// Accepts one or more old paths and returns the new relative paths joined by "\n"; for a
        /// non-mask conversion, "img\a.png\r\nb.png" becomes ".\&lt;image
        /// dir&gt;\a.png\n.\&lt;image dir&gt;\b.png". Any exception, including one from a null
        /// input, is logged and gives an empty string.
        /// </summary>
        public static string ResloveAndCopyImage(string strOldPath, 
                                                 SJVConverterInitialData converterInitialData,
                                                 JVConversionItem eConversionItem)
        {
            var xLog = CJVConversionLogger.Instance();

            try
            {
                StringBuilder sbNewResourceFilesPath = new StringBuilder();
                string[] strOldPathArr = strOldPath.Split(_splitChars, StringSplitOptions.RemoveEmptyEntries);
                foreach (var strOldPathTemp in strOldPathArr)
                {

                    // Splitting has already removed line breaks and tabs, so in practice this
                    // strips leading and trailing spaces.
                    var xcleanedOldPathTemp = strOldPathTemp.TrimStart(_trimChars).TrimEnd(_trimChars);

                    bool bExternalResouce = false;
                    //
                    if (converterInitialData.ConversionItem.Equals(JVConversionItem.Mask))
                    {
                        // Maskenkonverter ...

                        // Pruefe ob der Zielpath der letzten Resource schon im Projektverzeichnis vorhanden ist
                        DirectoryInfo newProjectDirInfo = new DirectoryInfo(converterInitialData.NewWorkspaceDir);
                        DirectoryInfo newResSubDirInfo = new DirectoryInfo(Path.GetDirectoryName(Path.Combine(converterInitialData.NewMaskDir, xcleanedOldPathTemp)));

                        // For mask conversions the resource counts as external when its directory,
                        // resolved against NewMaskDir, matches exactly one subdirectory of the new
                        // workspace by a case-sensitive full-name compare. External resources are
                        // not copied; only their relative path is computed.
                        if (newProjectDirInfo.EnumerateDirectories("*", SearchOption.AllDirectories)
                            .Where(di => di.FullName.Equals(newResSubDirInfo.FullName)).Count() == 1)
                        {
                            // ... wenn ja, dann geht die aktuelle Resource in den neuen Maskenverzeichnis ...
                            bExternalResouce = true;
                        }
                    }

                    // zu prüfendes Zielverzeichnis und den Path zur Ressource ohne Dateinamen berechnen
                    string strNewResDirectory;
                    if (bExternalResouce)
                    {
                        // External resources keep their folder relative to the mask directory.
                        strNewResDirectory = Path.GetDirectoryName(Path.Combine(converterInitialData.NewMaskDir, xcleanedOldPathTemp));
                    }
                    else
                    {
                        // Other resources all go into the image directory of the new working
                        // directory.
                        strNewResDirectory = Path.Combine(converterInitialData.NewWorkingDir, ResFile.IMAGEDIRECTORYNAME);
                    }
                    // Zielverzeichnis anlegen ...
                    DirectoryInfo newResDirInfo = new DirectoryInfo(strNewResDirectory);
                    // The directory is created if it is missing, for external and copied resources
                    // alike.
                    if (!newResDirInfo.Exists)
                    {
                        newResDirInfo.Create();
                    }
                    // ... und die relative Zielpath anlegen, der beim Resourceinclude verwendet wird
                    string strNewResFile;
                    if (bExternalResouce)
                    {
                        // The relative path from the new working directory to the resource folder,
                        // followed by the file name, is what the include uses.
                        strNewResFile = JetFileUtils.RelativePathTo(converterInitialData.NewWorkingDir, strNewResDirectory);
                        strNewResFile = Path.Combine(strNewResFile, Path.GetFileName(xcleanedOldPathTemp));
                    }
                    else
                    {
                        // Only the file name is kept, so resources with the same name in different
                        // old folders map to the same target file.
                        strNewResFile = string.Format(@".\{0}\{1}", ResFile.IMAGEDIRECTORYNAME, Path.GetFileName(xcleanedOldPathTemp));

                        // Kopieren des letzten Resources
                        string strOldReSourceFile = Path.Combine(converterInitialData.OldWorkingDir, xcleanedOldPathTemp);
                        // Combining with the ".\" relative path gives a path under NewWorkingDir
                        // that includes a "." segment.
                        string strNewReSourceFile = Path.Combine(converterInitialData.NewWorkingDir, strNewResFile);

                        FileInfo oldReSourceFileInfo = new FileInfo(strOldReSourceFile);
                        FileInfo newReSourceFileInfo = new FileInfo(strNewReSourceFile);
                        if (oldReSourceFileInfo.Exists)
                        {
                            // An existing target is never overwritten, so for same-named resources
                            // the first copy stays.
                            if (false == newReSourceFileInfo.Exists)
                            {
                                oldReSourceFileInfo.CopyTo(strNewReSourceFile, true);
                                xLog.Log(eConversionItem, JVMessagetype.Message, string.Format(ResMsg.COPY_FILE_TO_NEW_WORKINGDIR, strOldReSourceFile, strNewReSourceFile));
                            }
                        }
                        else
                        {
                            // A missing source is logged as an error, but its new path is still
                            // added to the result.
                            xLog.Log(eConversionItem, JVMessagetype.Error, string.Format(ResErrMsg.SOURCE_FILE_DOES_NOT_EXIST, strOldReSourceFile));
                        }
                    }
                    sbNewResourceFilesPath.Append(strNewResFile);
                    sbNewResourceFilesPath.Append('\n');
                }
                // The trailing "\n" is removed; if no entries are left after splitting, the result
                // is an empty string.
                return sbNewResourceFilesPath.ToString().TrimEnd(new char[] { '\n' });
            }
            catch (Exception x)
            {
                xLog.Log(JVConversionItem.Utility, JVMessagetype.Exception, x.ToString());
                Trace.WriteLine(x.ToString());
            }
            return string.Empty;
        }

    }
}

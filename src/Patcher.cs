using UnityEngine;
using System.IO;
using System.IO.Compression;

/// <summary>
/// A downloaded content patch: patch.zip in the persistent data folder. Its entries stand in for
/// the bundled files of the same name.
/// </summary>
public static class Patcher
{
    const string PATCH_FILENAME = "patch.zip";

    static string PatchPath
    {
        get { return Path.Combine(Application.persistentDataPath, PATCH_FILENAME); }
    }

    public static bool IsPatched
    {
        get { return File.Exists(PatchPath); }
    }

    // Valid when the file opens as a zip archive.
    public static bool IsPatchValid
    {
        get
        {
            try
            {
                using (ZipFile.OpenRead(PatchPath))
                {
                    return true;
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }
    }

    public static MemoryStream getPatchedFileStream(string fileName)
    {
        using (ZipArchive patch = ZipFile.OpenRead(PatchPath))
        using (Stream entry = patch.GetEntry(fileName).Open())
        {
            MemoryStream stream = new MemoryStream();
            entry.CopyTo(stream);
            return stream;
        }
    }
}

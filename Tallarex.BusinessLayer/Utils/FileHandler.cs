/*
 * Recursively copies a directory tree, copying the files first and then each subdirectory. Returns
 * false when a source directory does not exist; exceptions thrown while copying are not caught.
 */
using System.IO;

namespace Tallarex.BusinessLayer.Utils
{
  class FileHandler
  {
    public static bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
    {
      bool ret = true;

      SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
      DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

      if (Directory.Exists(SourcePath))
      {
        if (!Directory.Exists(DestinationPath))
          Directory.CreateDirectory(DestinationPath);

        foreach (string fls in Directory.GetFiles(SourcePath))
        {
          FileInfo flinfo = new FileInfo(fls);
          flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
        }
        foreach (string drs in Directory.GetDirectories(SourcePath))
        {
          DirectoryInfo drinfo = new DirectoryInfo(drs);
          // A false result at any depth makes the whole result false, but the remaining entries
          // are still copied.
          if (!CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting)) ret = false;
        }
      }
      else
      {
        ret = false;
      }

      return ret;
    }
  }
}

/*
 * Declares how processing results are written to and read back from CSV files, either by explicit
 * file names or beneath a parent directory.
 */
using System.Collections.Generic;
using System.IO;
using Tallarex.Contracts.Models;

namespace Tallarex.BusinessLayer.Interfaces
{
  public interface ICSVHandler
  {
    bool StoreResults(List<ProcessingResult> results, string fileName, string fileNameFaulted = null);
    bool StoreResults(List<ProcessingResult> results, DirectoryInfo parentDirectory, string resultsName, string faultedDirectoryName);
    List<ProcessingResult> GetResults(FileInfo file);
  }
}

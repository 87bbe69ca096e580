/*
 * Writes processing results as semicolon-separated rows and reads them back. StoreResults formats
 * every result in memory, choosing a row layout by status, and only then writes the main file and,
 * when a faulted file name is given, a separate faulted file. Non-Ok rows go to the faulted file
 * only when that name is present; otherwise they are mixed into the main file. The directory
 * overload builds both paths and always supplies a faulted name. GetResults turns each line back
 * into a ProcessingResult that has no input or recognition data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tallarex.BusinessLayer.Interfaces;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;

namespace Tallarex.BusinessLayer.Utils
{
  public class CSVHandler : ICSVHandler
  {
    /// <summary>
    /// Shared by writing and reading; a row is number;weight;fat1;fat2;muscle, with a sixth message
    /// column on non-Ok rows.
    /// </summary>
    private static readonly char SEPARATOR = ';';
    private static readonly string ENDLINE = "\r\n";
    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    public CSVHandler()
    {
    }

    /// <summary>
    /// Returns true when every needed write succeeds or nothing needs writing, and false once a
    /// write exception is caught and logged.
    /// </summary>
    public bool StoreResults(List<ProcessingResult> results, string fileName, string fileNameFaulted = null)
    {
      logger.Info(Resources.Language.StoringResults);

      string content = "";
      string faultedContent = "";
      int resultsWrote = 0;
      int faultedResultsWrote = 0;
      for (int i = 0; i < results.Count; i++)
      {
        ProcessingResult res = results[i];
        switch (res.Status)
        {
          case ImageOutputStatus.Failed:
            {
              // Failed rows keep only the pig number and message, with four empty columns between
              // them, e.g. pig 12 with message "x" gives "12;;;;;x".
              string tmpContent = res.PigNumber.ToString() + SEPARATOR + SEPARATOR + SEPARATOR + SEPARATOR + SEPARATOR + res.Message + ENDLINE;
              // With a faulted file name the row goes only to the faulted content; without one it
              // is added to the main content and counted there.
              if (fileNameFaulted != null)
              {
                faultedContent += tmpContent;
                faultedResultsWrote++;
              }
              else
              {
                content += tmpContent;
                resultsWrote++;
              }
              // i + 1 gives a one-based position for the log, e.g. the third of ten results logs 3
              // of 10.
              logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                  + res.Message);
              continue;
            }
          case ImageOutputStatus.FailedScale:
            {
              // Unlike Failed, this layout keeps the weight column and leaves the three
              // measurement columns empty.
              string tmpContent = res.PigNumber.ToString() + SEPARATOR + res.Weight + SEPARATOR + SEPARATOR + SEPARATOR + SEPARATOR + res.Message + ENDLINE;
              if (fileNameFaulted != null)
              {
                faultedContent += tmpContent;
                faultedResultsWrote++;
              }
              else
              {
                content += tmpContent;
                resultsWrote++;
              }
              logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                  + res.Message);
              continue;
            }
          case ImageOutputStatus.FailedInputData:
            {
              // Same layout as Failed: pig number, four empty columns, then the message.
              string tmpContent = res.PigNumber.ToString() + SEPARATOR + SEPARATOR + SEPARATOR + SEPARATOR + SEPARATOR + res.Message + ENDLINE;
              if (fileNameFaulted != null)
              {
                faultedContent += tmpContent;
                faultedResultsWrote++;
              }
              else
              {
                content += tmpContent;
                resultsWrote++;
              }
              logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                  + res.Message);
              continue;
            }
          case ImageOutputStatus.Ok:
            {
              // Ok results always go to the main file and carry no message column, even when
              // a faulted file is given.
              content +=
                  (res.PigNumber.ToString() + SEPARATOR +
                    res.Weight + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetFatThickness1(), 2) + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetFatThickness2(), 2) + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetMuscleThickness(), 2) +
                    ENDLINE);
              resultsWrote++;
              logger.Info(String.Format(Resources.Language.StoredResult, i + 1,  results.Count, res.PigNumber));
              continue;
            }
          case ImageOutputStatus.FailedPointNotDetected:
            {
              // These rows carry the weight, all three measurements and the message, so
              // Recognition must be set for this status.
              string tmpContent =
                  (res.PigNumber.ToString() + SEPARATOR +
                    res.Weight + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetFatThickness1(), 2) + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetFatThickness2(), 2) + SEPARATOR +
                    StringHelper.Double(res.Recognition.GetMuscleThickness(), 2) + SEPARATOR +
                    res.Message + ENDLINE);
              if (fileNameFaulted != null)
              {
                faultedContent += tmpContent;
                faultedResultsWrote++;
              }
              else
              {
                content += tmpContent;
                resultsWrote++;
              }
              logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                  + res.Message);
              continue;
            }
          case ImageOutputStatus.FailedMissingPigWeight:
            {
              // The weight column is left empty while the measurements are kept, so Recognition
              // must be set here too.
              string tmpContent =
                (res.PigNumber.ToString() + SEPARATOR +
                 SEPARATOR +
                 StringHelper.Double(res.Recognition.GetFatThickness1(), 2) + SEPARATOR +
                 StringHelper.Double(res.Recognition.GetFatThickness2(), 2) + SEPARATOR +
                 StringHelper.Double(res.Recognition.GetMuscleThickness(), 2) + SEPARATOR +
                 res.Message + ENDLINE);
              if (fileNameFaulted != null)
              {
                faultedContent += tmpContent;
                faultedResultsWrote++;
              }
              else
              {
                content += tmpContent;
                resultsWrote++;
              }
              logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                          + res.Message);
              continue;
            }
          case ImageOutputStatus.FailedMissingPigId:
          {
            // Same layout as the missing-weight case; PigNumber is still written as it stands.
            string tmpContent =
              (res.PigNumber.ToString() + SEPARATOR +
               SEPARATOR +
               StringHelper.Double(res.Recognition.GetFatThickness1(), 2) + SEPARATOR +
               StringHelper.Double(res.Recognition.GetFatThickness2(), 2) + SEPARATOR +
               StringHelper.Double(res.Recognition.GetMuscleThickness(), 2) + SEPARATOR +
               res.Message + ENDLINE);
            if (fileNameFaulted != null)
            {
              faultedContent += tmpContent;
              faultedResultsWrote++;
            }
            else
            {
              content += tmpContent;
              resultsWrote++;
            }
            logger.Warn(String.Format(Resources.Language.StoredFaultedResult, i + 1, results.Count, res.PigNumber) + "\n\t- "
                        + res.Message);
            continue;
          }
          default:
            {
              // Throwing here aborts the whole store; since the writes come after the loop, no
              // file has been written yet.
              throw new NotImplementedException("Unknown handle situation");
            }
        }
      }

      // A file is written only when at least one row was counted for it, so an empty list leaves
      // any existing file unchanged.
      if (resultsWrote > 0)
      {
        try
        {
          File.WriteAllText(fileName, content);
          logger.Info(String.Format(Resources.Language.ResultsFileStored, fileName, resultsWrote));
        }
        catch (Exception e)
        {
          logger.Warn(Resources.Language.FailedToStoreResults + "\n" + e.Message);
          return false;
        }
      }

      // The main file is written first: if it fails, the method returns before this point; if this
      // write fails, the main file is already on disk even though false is returned.
      if (fileNameFaulted != null && faultedResultsWrote > 0)
      {
        try
        {
          File.WriteAllText(fileNameFaulted, faultedContent);
          logger.Info(String.Format(Resources.Language.FaultedResultsFileStored, fileNameFaulted, faultedResultsWrote));
        }
        catch (Exception e)
        {
          logger.Warn(Resources.Language.FailedToStoreResults + "\n" + e.Message);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// For parent C:\out, name "run" and faulted name "err", this gives C:\out/run.csv and
    /// C:\out/err/run_faulted.csv. The faulted name is never null here, so every non-Ok row goes to
    /// the faulted file. File.WriteAllText does not create the err directory, so it must already
    /// exist or the write fails and false is returned.
    /// </summary>
    public bool StoreResults(List<ProcessingResult> results, DirectoryInfo parentDirectory, string resultsName, string faultedDirectoryName)
    {
      string fileName = parentDirectory.FullName + "/" + resultsName + ".csv";
      string faultedFileName = parentDirectory.FullName + "/" + faultedDirectoryName + "/" + resultsName + "_faulted.csv";
      return StoreResults(results, fileName, faultedFileName);
    }

    /// <summary>
    /// Every line becomes one result, with no header skipped. A failed parse does not drop the row:
    /// the field stays 0 and the row is flagged.
    /// </summary>
    public List<ProcessingResult> GetResults(FileInfo file)
    {
      List<ProcessingResult> results = new List<ProcessingResult>();
      string[] contents = File.ReadAllLines(file.FullName);
      foreach (string content in contents)
      {
        // Each line needs at least five columns; a shorter one, including a blank line, throws
        // IndexOutOfRangeException at the column access.
        var columns = content.Split(SEPARATOR);
        var pigNumberValue = columns[0];
        int pigNumber;
        var parseError = false;
        // TryParse sets the out value to 0 on failure, so an unreadable pig number or weight comes
        // back as 0.
        if (!Int32.TryParse(pigNumberValue, out pigNumber))
        {
          parseError = true;
        }

        var pigWeightValue = columns[1];
        int pigWeight;
        if (!Int32.TryParse(pigWeightValue, out pigWeight))
        {
          parseError = true;
        }

        double fat1;
        // The measurements are parsed only to flag bad rows; they are not stored, since the result
        // carries no recognition object.
        if (!Double.TryParse(columns[2], out fat1))
        {
          parseError = true;
        }

        double fat2;
        if (!Double.TryParse(columns[3], out fat2))
        {
          parseError = true;
        }

        double muscle;
        if (!Double.TryParse(columns[4], out muscle))
        {
          parseError = true;
        }

        // StoreResults writes a sixth column only for non-Ok rows.
        var message = columns.Length > 5 ? columns[5] : null;

        // A stored message takes precedence over the parse-error text. For example, the Failed row
        // "12;;;;;x" fails the weight parse but keeps message "x", while an Ok row with a bad
        // number gets ResultsParseError.
        var result = new ProcessingResult()
        {
          Input = null,
          PigNumber = pigNumber,
          Weight = pigWeight,
          Recognition = null,
          Message = message ?? (parseError ? Resources.Language.ResultsParseError : null)
        };

        results.Add(result);
      }

      return results;
    }
  }
}

/*
 * Runs one processing pass over a directory and, when a results name is given, sets the failed
 * entries aside and writes the results to CSV. Recognition is done by a new Processor built for
 * each call. After that, each non-Ok result has its images directory copied under the ToCheck
 * folder of the input directory and the source deleted. Only then is the CSV writer asked to store
 * the whole list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tallarex.BusinessLayer.Processing;
using Tallarex.BusinessLayer.Resources;
using Tallarex.BusinessLayer.Utils;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;

namespace Tallarex.BusinessLayer
{
	public class BusinessFacade : IBusinessFacade
	{
		#region Fields

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// The folder under the processed directory that receives the failed image directories. It
		/// is also passed to the CSV writer.
		/// </summary>
		private static readonly string faultedDirectoryName = "ToCheck";


		#endregion Fields

		#region Constructors

		public BusinessFacade()
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Returns null if the directory is missing, the processor returns null, moving the failed
		/// folders throws or the CSV cannot be stored. Otherwise it returns every result, including
		/// failed ones.
		/// </summary>
		public List<ProcessingResult> Process(string directoryPath, string resultsName = null, System.Action<double> progressCallback = null)
		{
			if (!Directory.Exists(directoryPath))
			{
				logger.Warn(Language.DirectoryNotExists + ": " + directoryPath);
				return null;
			}

			DirectoryInfo dir = new DirectoryInfo(directoryPath);
			logger.Info(Language.ProcessingDirectory + " " + dir.FullName);

			// A fresh Processor is created per call, so its images processor is resolved from the
			// container again on each call.
			Processor pcmPhotoProcessor = new Processor();
			List<ProcessingResult> results = pcmPhotoProcessor.Process(dir, progressCallback);

			if (results == null)
				return null;

			// store to csv file
			if (resultsName != null && results.Count > 0)
			{
				try
				{
					foreach (ProcessingResult res in results)
					{
						if (res.Status == ImageOutputStatus.Ok)
							continue;

						// The target path is <directoryPath>/ToCheck/<folder name>. If the copy
						// reports failure, the source stays in place and the loop moves on to the
						// next result.
						if (!FileHandler.CopyDirectory(res.Input.ImagesDirectory.FullName, directoryPath + "/" + faultedDirectoryName + "/" + res.Input.ImagesDirectory.Name, true))
						{
							logger.Warn("Chyba: nebylo možné přesunout adresář s chybnými daty: " + res.Input.ImagesDirectory.FullName);
							continue;
						}

						// The source is deleted recursively only after a successful copy. Any
						// exception from this block makes the whole call return null through the
						// catches below.
						res.Input.ImagesDirectory.Delete(true);
					}

					CSVHandler csv = new CSVHandler();
					if (!csv.StoreResults(results, dir, resultsName, faultedDirectoryName))
					{
						return null;
					}
				}
				catch (UnauthorizedAccessException)
				{
					logger.Warn("Chyba: uživatel nemá práva vytvořit nebo přesouvat soubory");
					return null;
				}
				catch (IOException)
				{
					logger.Warn("Chyba: chyba přístupu k souborovému systému");
					return null;
				}
				catch (Exception ex)
				{
					logger.Warn("Chyba: \n" + ex.ToString());
					return null;
				}
			}

			return results;
		}

		#endregion Methods
	}
}

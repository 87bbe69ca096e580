/*
 * Collects image pairs from a two-level folder tree, has them processed and sorts the results.
 * Each subfolder of the parent is visited in natural name order. Inside it, every child folder
 * whose name starts with OB contributes one ProcessingResult if it holds two images with an
 * allowed extension. Process returns null if listing is denied or the images processor reports
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallarex.BusinessLayer.Resources;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Utils;
using Tallarex.Contracts.Models;
using System.IO;
using Tallarex.BusinessLayer.Interfaces;

namespace Tallarex.BusinessLayer.Processing
{
	internal class Processor
	{
		#region Fields

		/// <summary>
		/// Extensions are compared after ToLower, so .JPG and .Png also qualify.
		/// </summary>
		private static readonly string[] ALLOWED_EXTENSIONS = new string[] { ".png", ".jpg", ".bmp" };
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		private readonly IImagesProcessor imagesProcessor;

		#endregion Fields

		#region Constructors

		public Processor()
		{
			imagesProcessor = IocFactory.Container.Resolve<IImagesProcessor>();
		}

		#endregion Constructors

		#region Methods

		public List<ProcessingResult> Process(DirectoryInfo parentDirectory, Action<double> progressCallback)
		{
			List<ProcessingResult> results = GenerateResults(parentDirectory);

			if (results == null)
				return null;

			if (!imagesProcessor.Process(results, progressCallback))
				return null;

			// Relies on ProcessingResult's own ordering.
			results.Sort();

			return results;
		}

		private List<ProcessingResult> GenerateResults(DirectoryInfo parentDirectory)
		{
			List<ProcessingResult> results = new List<ProcessingResult>();

			try
			{
				// procházím adresáře se jmény prasat
				List<DirectoryInfo> dirs = parentDirectory.GetDirectories().ToList();
                dirs.Sort(new NaturalComparer<DirectoryInfo>(x => x.Name));//seradi podle abecedy a cisel

				foreach (DirectoryInfo dir in dirs)
				{
					// procházím adresáře se dvojicemi snímků
					List<DirectoryInfo> OBFolders = dir.GetDirectories().Where(x => x.Name.StartsWith("OB")).ToList();

					foreach (DirectoryInfo folder in OBFolders)
					{
						// získám dva obrázky - nemusím kontrolovat rozlišení, protože id bude stejné i v případě nestejných posledních dvou číslic
						List<FileInfo> imageFiles = folder.GetFiles().Where(x => ALLOWED_EXTENSIONS.Contains(x.Extension.ToLower())).OrderBy(x => x.Name).ToList();
						if (imageFiles.Count > 2)
						{
							logger.Warn(String.Format(Language.GreaterCountOfImages, dir.Name));
							imageFiles = imageFiles.Take(2).ToList();
						}
						if (imageFiles.Count == 2)
						{
							FileInfo rotatedImg = imageFiles[0];
							FileInfo unrotatedImg = imageFiles[1];

							results.Add(new ProcessingResult()
							{
								Input = new RecognitionInput(rotatedImg.FullName, unrotatedImg.FullName, dir)
							});
						}
						else
						{
							logger.Warn(String.Format(Language.LessCountOfImages, dir.Name));
						}
					}
				}

				logger.Info(String.Format(Language.LoadedXPairs, results.Count));
			}
			catch (UnauthorizedAccessException)
			{
				logger.Warn(Language.AccessToImagesNotAllowed);
				return null;
			}

			return results;
		}

		#endregion Methods

		/// <summary>
		/// Compares names by the number that follows their shared leading non-digit prefix. For
		/// example, img2 and img10 share the prefix img, so 2 is compared with 10. Replace removes
		/// every occurrence of the prefix, not only the leading one. An empty remainder on either
		/// side counts as equal, and a non-numeric remainder makes int.Parse throw.
		/// </summary>
		private class FileNameComparer : IComparer<string>
		{
			public int Compare(string x, string y)
			{
				string prefix = GetPrefix(x, y);
				string strX = x.Replace(prefix, "");
				string strY = y.Replace(prefix, "");

				if (strX != "" && strY != "")
				{
					int orderX = int.Parse(strX);
					int orderY = int.Parse(strY);
					return orderX.CompareTo(orderY);
				}

				return 0;
			}

			private string GetPrefix(string x, string y)
			{
				string prefix = "";
				for (int i = 0; i < (x.Length > y.Length ? y.Length : x.Length); i++)
				{
					if (x[i] == y[i] && !Char.IsNumber(x[i]))
					{
						prefix += x[i];
					}
					else
					{
						break;
					}
				}
				return prefix;
			}
		}
	}
}

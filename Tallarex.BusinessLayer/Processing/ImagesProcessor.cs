/*
 * Runs recognition on each collected image pair and writes the outcome into that ProcessingResult
 * as a status, message, pig number and weight. Process walks the list in order and passes each
 * output to one handler, chosen by a fixed precedence. An exception marks only its own item as
 * Failed, and the loop goes on. Pig numbers come either from the ids recognized in both images or
 * from the folder name through RetrieveId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tallarex.BusinessLayer.Resources;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;
using Tallarex.Contracts.Utils;
using Tallarex.BusinessLayer.Interfaces;

namespace Tallarex.BusinessLayer.Processing
{
	public class ImagesProcessor : IImagesProcessor
	{
		#region Fields

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Resolved once per instance in the constructor and then used for every item.
		/// </summary>
		private readonly IRecognition recognition;

		#endregion Fields

		#region Constructors

		public ImagesProcessor()
		{
			recognition = IocFactory.Container.Resolve<IRecognition>();
		}

		#endregion Constructors

		#region Methods

		public bool Process(List<ProcessingResult> items, Action<double> progressCallback)
		{
			int count = items.Count;
			for (int i = 0; i < count; i++)
			{
				ProcessingResult item = items[i];

				try
				{
					RecognitionOutput output = recognition.Recognize(item.Input);
					// Without an output there are no recognized ids, so the number is derived from
					// the folder name.
					if (output == null)
					{
						item.Recognition = output;
						item.PigNumber = RetrieveId(item.Input);
						item.Status = ImageOutputStatus.Failed;
						item.Message = Language.AnalysisFaulted;
						logger.Warn(String.Format(Language.ImageProcessed, i + 1, items.Count, item.PigNumber) + "\r\n\t- " + Language.PointsDetectionFailed);
					}
					else if (output.ImageOutput1.Status == ImageOutputStatus.FailedInputData)
					{
						// The checks run in a fixed order. Invalid input data on either image
						// comes first, then scale, then missing id, then missing weight. Within
						// each rank, image 1 is checked before image 2.
						handleImageInvalidSize(item, output, output.ImageOutput1.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput2.Status == ImageOutputStatus.FailedInputData)
					{
						handleImageInvalidSize(item, output, output.ImageOutput2.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput1.Status == ImageOutputStatus.FailedScale)
					{
						handleImageInvalidScale(item, output, output.ImageOutput1.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput2.Status == ImageOutputStatus.FailedScale)
					{
						handleImageInvalidScale(item, output, output.ImageOutput2.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput1.Status == ImageOutputStatus.FailedMissingPigId)
					{
						handleImageMissingPigId(item, output, output.ImageOutput1.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput2.Status == ImageOutputStatus.FailedMissingPigId)
					{
						handleImageMissingPigId(item, output, output.ImageOutput2.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput1.Status == ImageOutputStatus.FailedMissingPigWeight)
					{
						handleImageMissingPigWeight(item, output, output.ImageOutput1.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput2.Status == ImageOutputStatus.FailedMissingPigWeight)
					{
						handleImageMissingPigWeight(item, output, output.ImageOutput2.ImagePath, i + 1, items.Count);
					}
					else if (output.ImageOutput1.Status == ImageOutputStatus.Ok && output.ImageOutput2.Status == ImageOutputStatus.Ok)
					{
						// Reached only when both statuses are Ok. Any other mix that none of the
						// branches above covers falls to the throw, and the catch then marks the
						// item as Failed.
						handleImagesOk(item, output, i + 1, items.Count);
					}
					else
					{
						throw new InvalidOperationException("Unknown handling situation for output: " + output.ToString());
					}

					// Progress is not reported for an item whose handling threw.
					if (progressCallback != null)
					{
						// This counts the finished item, so with 4 items the values are 0.25, 0.5,
						// 0.75 and 1.
						progressCallback((i + 1) / (double)items.Count);
					}
				}
				catch (Exception ex)
				{
					// The exception message replaces any message a handler had already set. The
					// logged pig number is whatever the item held before the failure.
					item.Message = ex.Message;
					item.Status = ImageOutputStatus.Failed;
					logger.Warn(String.Format(Language.ImageProcessed, i + 1, items.Count, item.PigNumber) + "\r\n\t- " + Language.PointsDetectionFailed);
				}
			}

			// Always returns true, because failures are recorded on the items themselves.
			return true;
		}

		/// <summary>
		/// Unlike the other failure handlers, this one takes the pig number from the recognized ids
		/// and then compares it with the folder-derived id. A mismatch is appended to both the
		/// message and the log entry.
		/// </summary>
		private void handleImageInvalidScale(ProcessingResult item, RecognitionOutput output, string failingImagePath, int i, int count)
		{
			item.Recognition = output;
			setIdWeight(output, item);
			item.Status = ImageOutputStatus.FailedScale;
			item.Message = String.Format(Language.ImageWrongScale, failingImagePath);
			int realId = RetrieveId(item.Input);
			if (realId == item.PigNumber)
			{
				logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
					String.Format(Language.ImageWrongScale, failingImagePath));
			}
			else
			{
				item.Message += ", " + String.Format(Language.ImageIdWithDirectoryIdNotMatch, item.PigNumber, realId);
				logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
					String.Format(Language.ImageWrongScale, failingImagePath) + "\r\n\t-" + String.Format(Language.ImageIdWithDirectoryIdNotMatch, item.PigNumber, realId));
			}
		}

		private void handleImageInvalidSize(ProcessingResult item, RecognitionOutput output, string failingImagePath, int i, int count)
		{
			item.Recognition = output;
			// Only the folder name is used for the number here, not the recognized ids.
			item.PigNumber = RetrieveId(item.Input);
			item.Status = ImageOutputStatus.FailedInputData;
			item.Message = String.Format(Language.ImageWrongSize, failingImagePath);
			logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
				String.Format(Language.ImageWrongSize, failingImagePath));
		}

		private void handleImageMissingPigId(ProcessingResult item, RecognitionOutput output, string failingImagePath, int i, int count)
		{
			item.Recognition = output;
			// Same steps as the size handler; only the status and the message differ.
			item.PigNumber = RetrieveId(item.Input);
			item.Status = ImageOutputStatus.FailedMissingPigId;
			item.Message = String.Format(Language.ImageMissingPigId, failingImagePath);
			logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
				String.Format(Language.ImageMissingPigId, failingImagePath));
		}

		private void handleImageMissingPigWeight(ProcessingResult item, RecognitionOutput output, string failingImagePath, int i, int count)
		{
			item.Recognition = output;
			// Same steps as the size handler; only the status and the message differ.
			item.PigNumber = RetrieveId(item.Input);
			item.Status = ImageOutputStatus.FailedMissingPigWeight;
			item.Message = String.Format(Language.ImageMissingPigWeight, failingImagePath);
			logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
				String.Format(Language.ImageMissingPigWeight, failingImagePath));
		}

		// test, jestli fota platí pro dané číslo prasete
		private void handleImagesOk(ProcessingResult item, RecognitionOutput output, int i, int count)
		{
			// The item ends as Ok only when the folder-derived id equals the recognized number and
			// both images are verified. Otherwise it becomes FailedPointNotDetected, with a
			// message naming the failed check, and the measurements are still logged.
			item.Recognition = output;
			setIdWeight(output, item);

			string fat1s = StringHelper.Double(output.GetFatThickness1(), 2);
			string fat2s = StringHelper.Double(output.GetFatThickness2(), 2);
			string muscles = StringHelper.Double(output.GetMuscleThickness(), 2);

			int realId = RetrieveId(item.Input);
			if (realId == item.PigNumber)
			{
				if (item.Recognition.ImageOutput1.Verified && item.Recognition.ImageOutput2.Verified)
				{
					item.Message = "";
					item.Status = ImageOutputStatus.Ok;
					logger.Info(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
						String.Format(Language.ImageProcessedMeasures, fat1s, fat2s, muscles));
				}
				else
				{
					item.Status = ImageOutputStatus.FailedPointNotDetected;
					item.Message = Language.PointsDetectionFailed;
					logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
						String.Format(Language.ImageProcessedMeasures, fat1s, fat2s, muscles) + "\r\n\t- " + Language.PointsDetectionFailed);
				}
			}
			else
			{
				item.Status = ImageOutputStatus.FailedPointNotDetected;
				item.Message = String.Format(Language.ImageIdWithDirectoryIdNotMatch, item.PigNumber, realId);
				logger.Warn(String.Format(Language.ImageProcessed, i, count, item.PigNumber) + "\r\n\t- " +
					String.Format(Language.ImageProcessedMeasures, fat1s, fat2s, muscles) + "\r\n\t- " + String.Format(Language.ImageIdWithDirectoryIdNotMatch, item.PigNumber, realId));
			}
		}

		/// <summary>
		/// Id and weight are copied only when both images agree. On disagreement, the field keeps
		/// whatever value it already had and only a warning is logged. Weight is read from image 2,
		/// which equals image 1 in that branch.
		/// </summary>
		private void setIdWeight(RecognitionOutput output, ProcessingResult result)
		{
			if (output.ImageOutput1.Id == output.ImageOutput2.Id)
			{
				result.PigNumber = output.ImageOutput1.Id;
			}
			else
			{
				logger.Warn(String.Format(Language.UnableToRecognizePigIdentifier, output.ImageOutput1.ImagePath));
			}

			if (output.ImageOutput1.Weight == output.ImageOutput2.Weight)
			{
				result.Weight = output.ImageOutput2.Weight;
			}
			else
			{
				logger.Warn(String.Format(Language.UnableToRecognizePigWeight, output.ImageOutput1.ImagePath));
			}
		}

		/// <summary>
		/// Example: directory 123OB and first image OB1.png. The longest shared substring is OB,
		/// found at index 3, so "123" is parsed and 123 is returned. With no shared character, the
		/// substring is empty and IndexOf gives 0. The prefix is then empty and -1 is returned, the
		/// same result as any prefix that is not an integer.
		/// </summary>
		private int RetrieveId(RecognitionInput input)
		{
			string common = null;
			FileInfo imgFile = new FileInfo(input.ImagePath1);
			LongestCommonSubstring(input.ImagesDirectory.Name, imgFile.Name, out common);
            int idIndex = input.ImagesDirectory.Name.IndexOf(common);
            string idString = input.ImagesDirectory.Name.Substring(0, idIndex);
            int id;
			if (int.TryParse(idString, out id))
			{
				return id;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// num[i,j] holds the length of the matching run that ends at str1[i] and str2[j]. Only a
		/// strictly longer run replaces the stored one, so among runs of equal length the one
		/// ending earliest in str1 wins. If either string is null or empty, it returns 0 and an
		/// empty sequence.
		/// </summary>
		private int LongestCommonSubstring(string str1, string str2, out string sequence)
		{
			sequence = String.Empty;
			if (String.IsNullOrEmpty(str1) || String.IsNullOrEmpty(str2))
				return 0;

			// The table size is the product of the two string lengths.
			int[,] num = new int[str1.Length, str2.Length];
			int maxlen = 0;
			int lastSubsBegin = 0;
			System.Text.StringBuilder sequenceBuilder = new System.Text.StringBuilder();

			for (int i = 0; i < str1.Length; i++)
			{
				for (int j = 0; j < str2.Length; j++)
				{
					if (str1[i] != str2[j])
						num[i, j] = 0;
					else
					{
						if ((i == 0) || (j == 0))
							num[i, j] = 1;
						else
							num[i, j] = 1 + num[i - 1, j - 1];

						if (num[i, j] > maxlen)
						{
							maxlen = num[i, j];
							// This is the start of the new run in str1. For example, a run of
							// length 2 ending at i=4 starts at 3. If the start equals the stored
							// one, only str1[i] is appended; otherwise the text is rebuilt.
							// Because lastSubsBegin begins at 0, a first match starting at index 0
							// also takes the append path.
							int thisSubsBegin = i - num[i, j] + 1;
							if (lastSubsBegin == thisSubsBegin)
							{//if the current LCS is the same as the last time this block ran
								sequenceBuilder.Append(str1[i]);
							}
							else //this block resets the string builder if a different LCS is found
							{
								lastSubsBegin = thisSubsBegin;
								sequenceBuilder.Length = 0; //clear it
								sequenceBuilder.Append(str1.Substring(lastSubsBegin, (i + 1) - lastSubsBegin));
							}
						}
					}
				}
			}

			sequence = sequenceBuilder.ToString();
			return maxlen;
		}

		#endregion Methods
	}
}

/*
 * Declares a batch step that processes a list of results and can report progress.
 */
using System;
using System.Collections.Generic;
using Tallarex.Contracts.Models;

namespace Tallarex.BusinessLayer.Interfaces
{
  public interface IImagesProcessor
  {
    bool Process(List<ProcessingResult> items, Action<double> progressCallback = null);
  }
}

using System;
using System.Collections.Generic;
using Tallarex.Contracts.Models;

namespace Tallarex.Contracts.Interfaces
{
    /// <summary>
    /// Grades a folder of pig folders; see BusinessFacade.
    /// </summary>
    public interface IBusinessFacade
    {
        List<ProcessingResult> Process(string directoryPath, string resultsName = null, Action<double> progressCallback = null);
    }
}

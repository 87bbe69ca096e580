/*
 * Declares reading a pig number, weight and resolution from a file path.
 */
namespace Tallarex.BusinessLayer.Interfaces
{
  public interface IOcrProcessor
  {
    int GetPigNumber(string path);
    int GetPigWeight(string path);
    int GetResolution(string path);
  }
}

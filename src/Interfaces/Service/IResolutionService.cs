/*
 * Declares queries that return the screen width and height as doubles.
 */
namespace PelriFen.Core.Interfaces.Service
{
    public interface IResolutionService
    {
        double GetScreenWidth();

        double GetScreenHeight();
    }
}

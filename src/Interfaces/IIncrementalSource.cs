using System;

namespace PelriFen.Core.Interfaces
{
    /// <summary>
    /// A list that loads its next page as it is scrolled; the platform supplies it.
    /// </summary>
    public interface IIncrementalSource : IDisposable
    {
        void Reset();
    }
}

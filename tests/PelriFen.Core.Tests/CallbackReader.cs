using System;
using System.IO;

namespace PelriFen.Core.Tests
{
    /// <summary>
    /// Dialog answers that run a step of the test when the dialog asks.
    /// </summary>
    public sealed class CallbackReader : TextReader
    {
        private readonly Func<string> _readLine;

        public CallbackReader(Func<string> readLine)
        {
            _readLine = readLine;
        }

        public override string ReadLine() => _readLine();
    }
}

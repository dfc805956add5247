/*
 * Exception with only a parameterless constructor, told apart by type alone.
 */
using System;

namespace PelriFen.Core.Exceptions
{
    public class UpdateFailedException: Exception
    {
        public UpdateFailedException()
        {
        }
    }
}

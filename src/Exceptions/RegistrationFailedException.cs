/*
 * Thrown by UserRepository.RegisterUserAsync when the data service reports failure.
 */
using System;

namespace PelriFen.Core.Exceptions
{
    public class RegistrationFailedException:Exception
    {
        public RegistrationFailedException()
        {
        }
    }
}

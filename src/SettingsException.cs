/*
 * Exception type SettingsManager throws when given a null settings object.
 */
using System;

namespace Ustawienia
{
    public class SettingsException : Exception
    {
        public SettingsException(string message, Exception innerException = null) : base(message, innerException) { }
    }
}

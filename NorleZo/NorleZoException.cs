/*
 * Exception type of the program; Engine.Start throws it for a MotionMode it has no provider for.
 */
using System;

namespace NorleZo
{
    [Serializable]
    public class NorleZoException : Exception
    {
        public NorleZoException(string message) : base(message)
        {          
        }

        public NorleZoException(string message, Exception innerException) : base(message, innerException)
        {
        }
      
    }
}

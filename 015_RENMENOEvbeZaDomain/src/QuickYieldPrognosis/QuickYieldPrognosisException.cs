using System;

namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    /// <summary>
    /// The quick yield prognosis has failed.
    /// </summary>
    public class QuickYieldPrognosisException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuickYieldPrognosisException"/> class.
        /// </summary>
        /// <param name="msg">The msg.</param>
        public QuickYieldPrognosisException(string msg)
            : base(msg)
        {
        }
    }
}

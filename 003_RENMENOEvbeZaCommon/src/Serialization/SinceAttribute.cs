using System;

namespace RENMENO.EvbeZa.Common.Serialization
{
    /// <summary>
    /// Marks the program version a class or member was introduced with.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class SinceAttribute : Attribute
    {
        public SinceAttribute(string version)
        {
            this.Version = new Version(version);
        }

        public Version Version { get; private set; }
    }
}

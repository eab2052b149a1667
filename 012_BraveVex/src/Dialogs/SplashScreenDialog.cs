using System;
using System.Reflection;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// The dialog for the splash screen.
    /// </summary>
    public class SplashScreenDialog
    {
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Version Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreenDialog"/> class.
        /// </summary>
        public SplashScreenDialog ()
        {
            // The version shown is that of the assembly holding this class, which need not be the
            // one that started the process.
            this.Version = Assembly.GetExecutingAssembly ().GetName ().Version;
        }
    }
}

using System.Collections.Generic;
using System.Drawing;

namespace RENMENO.EvbeZa.Reporting.Adapters
{
    /// <summary>
    /// Contains informations of the settings for the print letterHead. 
    /// </summary>
    public class OverviewPrintAdapter
    {
        /// <summary>
        /// Gets or sets the Logo which can be visible in every print document.
        /// </summary>
        /// <value>
        /// The letterhead logo.
        /// </value>
        public Bitmap LetterheadLogo {get; set;}
        
        /// <summary>
        /// Gets or sets the text which is present only on the inital report.
        /// </summary>
        /// <value>
        /// The letterhead text.
        /// </value>
        public string LetterheadText {get; set;}

        /// <summary>
        /// Gets or sets the information line below the letter head.
        /// </summary>
        /// <value>
        /// The letterhead line.
        /// </value>
        public string LetterheadLine {get; set;}
        
        /// <summary>
        /// Gets or sets the customer address which can be added to the print document.
        /// </summary>
        /// <value>
        /// The customer address.
        /// </value>
        public string CustomerAddress { get; set; }

        #region Project informations

        /// <summary>
        /// Gets or sets the project informations.
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        public string ProjectName {get; set;}
        
        /// <summary>
        /// Gets or sets the project number.
        /// </summary>
        /// <value>
        /// The project number.
        /// </value>
        public string ProjectNumber { get; set; }
        
        /// <summary>
        /// Gets or sets the project file.
        /// </summary>
        /// <value>
        /// The project file.
        /// </value>
        public string ProjectFile { get; set; }
        
        /// <summary>
        /// Gets or sets the project notes.
        /// </summary>
        /// <value>
        /// The project notes.
        /// </value>
        public string ProjectNotes { get; set; }
        
        /// <summary>
        /// Gets or sets the location of the project.
        /// </summary>
        /// <value>
        /// The project location.
        /// </value>
        public string ProjectLocation { get; set; }
        
        /// <summary>
        /// Gets or sets the information where the weather data has been imported from.
        /// </summary>
        /// <value>
        /// The imported weather data.
        /// </value>
        public string ImportedWeatherData { get; set; }

        /// <summary>
        /// Gets or sets the location voltage description.
        /// </summary>
        /// <value>
        /// The location voltage.
        /// </value>
        public string LocationVoltage { get; set; }
        #endregion

        #region ProjectLabel
        /// <summary>
        /// Gets or sets the project labels.
        /// </summary>
        /// <value>
        /// The project name label.
        /// </value>
        public string ProjectNameLabel { get; set; }
        
        /// <summary>
        /// Gets or sets the project number label.
        /// </summary>
        /// <value>
        /// The project number label.
        /// </value>
        public string ProjectNumberLabel { get; set; }
        
        /// <summary>
        /// Gets or sets the project file label.
        /// </summary>
        /// <value>
        /// The project file label.
        /// </value>
        public string ProjectFileLabel { get; set; }
        
        /// <summary>
        /// Gets or sets the project notes label.
        /// </summary>
        /// <value>
        /// The project notes label.
        /// </value>
        public string ProjectNotesLabel { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the signature label.
        /// </summary>
        /// <value>
        /// The signature label.
        /// </value>
        public string SignatureLabel { get; set; }
        
        /// <summary>
        /// Gets or sets the legal text.
        /// </summary>
        /// <value>
        /// The legal notice.
        /// </value>
        public string LegalNotice { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the direct current project level.
        /// </summary>
        /// <value>
        /// The sub projects.
        /// </value>
        public List<SubProjectPrintAdapter> SubProjects { get; set; }
        
        /// <summary>
        /// Gets or sets the results on direct current project level.
        /// </summary>
        /// <value>
        /// The result fields.
        /// </value>
        public List<ResultFieldPrintAdapter> ResultFields { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewPrintAdapter" /> class.
        /// </summary>
        public OverviewPrintAdapter()
        {
            // Both lists start empty rather than null, so callers can add to them directly. A
            // report that iterates them gets no rows when a project has no sub projects or
            // results. A caller can still assign null through the public setter, and then that
            // guarantee no longer holds.
            SubProjects = new List<SubProjectPrintAdapter>();
            // Result fields live on the direct current project level and are kept apart from the
            // per sub project data above.
            ResultFields = new List<ResultFieldPrintAdapter>();
        }
    }
}

using System;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
		/// <summary>
		/// Represents the manufacturer/vendor of a PVModule.
		/// </summary>
		public class ModuleManufacturer : ManagedEntities.AbstractManagedEntity
		{
				/// <summary>
				/// Key for this manufacturer, separate from the nullable ID below.
				/// </summary>
				public Guid ModuleManufacturerID { get; set; }

				public int? ID { get; set; }

				public string Name { get; set; }

				/// <summary>
				/// Indicates if the entity is user-defined, i. e. the entity is not taken from the RENMENO modul database.
				/// </summary>
				[XmlIgnore]
				public bool IsUserDefined
				{
						// A manufacturer with no ID counts as user-defined; assigning any ID makes
						// it non-user-defined.
						get { return !this.ID.HasValue; }
				}
		}
}

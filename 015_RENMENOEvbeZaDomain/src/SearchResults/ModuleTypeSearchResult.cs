/*
 * Holds one module type as a search result for binding. Only Name and IsFavorite raise change
 * notifications; the other members are auto-properties, so bound views see their later changes
 * only when rebound.
 */
using System;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.SearchResults
{
		public class ModuleTypeSearchResult : AbstractChangeNotifying
		{
				private string name;
				private bool isFavorite = false;

				public ModuleTypeSearchResult()
				{
				}

				public Guid ModuleTypeID { get; set; }

				public String Name
				{
						get { return this.name; }
						// The field is set before OnPropertyChanged, so listeners read the new
						// name.
						set { this.name = value; this.OnPropertyChanged(() => this.Name); }
				}

				public string Manufacturer { get; set; }

				public Guid ModuleManufacturerID { get; set; }

				public double PModMPP { get; set; }

				public int MaterialID { get; set; }

				public string MaterialName { get; set; }

				public bool IsUserDefined { get; set; }

				public bool IsFavorite
				{
						get { return this.isFavorite; }
						set { this.isFavorite = value; this.OnPropertyChanged(() => this.IsFavorite); }
				}
		}
}

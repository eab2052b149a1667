/*
 * Power grid repository whose read methods attach the large and small images of each grid's
 * picture set before returning it. Grids are looked up by grid ID or by the numeric value of a
 * GridCode. Merges compare LastUpdate stamps, then update or add depending on whether a grid with
 * that ID is stored.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
	public class PowerGridRepository : AbstractRepository<IPowerGridAccess>, IPowerGridRepository
	{
		public PowerGridRepository(IRepositoryFactory factory, IPowerGridAccess dataAccess) : base(factory, dataAccess) { }


		public PowerGrid GetPowerGrid(int gridId)
		{
		    PowerGrid grid = DataAccess.GetPowerGrid(gridId);
            if (grid != null)
            {
                SetPowerGridImages(grid);
            }
            return grid;
		}

		public PowerGrid GetPowerGridByGridCode(GridCode gridCode)
		{
		    PowerGrid grid = DataAccess.GetPowerGridByGridCode((int)gridCode);
            if (grid != null)
            {
                SetPowerGridImages(grid);
            }
            return grid;
		}

		public IList<PowerGrid> GetPowerGrids()
		{
		    IList<PowerGrid> grids = this.DataAccess.GetPowerGrids();
            foreach (PowerGrid grid in grids)
            {
                SetPowerGridImages(grid);
            }
			return grids;
		}

        /// <summary>
        /// When no picture set is found for PictureSetID, the grid keeps whatever images it already
        /// had.
        /// </summary>
        private void SetPowerGridImages(PowerGrid grid)
        {
            PictureSet set = this.LoadPictureSet(grid.PictureSetID);
            if (set != null)
            {
                grid.LargeImage = set.LargeImage;
                grid.SmallImage = set.SmallImage;
            }
        }

	    /// <summary>
	    /// The stored grid is returned when its LastUpdate is equal or later. Otherwise the
	    /// incoming grid is written, and added if none is stored.
	    /// </summary>
	    public PowerGrid GetUpdatedEntity(PowerGrid powerGrid)
	    {
            PowerGrid target = GetPowerGrid(powerGrid.GridID);
            if (target == null || target.LastUpdate < powerGrid.LastUpdate)
            {
                UpdatePowerGrid(powerGrid);
            }
            else
            {
                powerGrid = target;
            }
            return powerGrid;
        }

	    /// <summary>
	    /// Existence is checked through GetPowerGrid, so this lookup also loads the stored grid's
	    /// picture set images.
	    /// </summary>
	    public void UpdatePowerGrid(PowerGrid powerGrid)
	    {
            PowerGrid target = GetPowerGrid(powerGrid.GridID);
            if (target != null)
            {
                this.DataAccess.UpdatePowerGrid(powerGrid);
            }
            else
            {
                this.DataAccess.AddPowerGrid(powerGrid);
            }
	    }
    }
}

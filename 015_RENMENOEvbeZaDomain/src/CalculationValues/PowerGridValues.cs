using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.CalculationValues
{
	/// <summary>
	/// A plain holder for grid settings that does no validation. The one- or three-phase
	/// restriction on phase count is not enforced here.
	/// </summary>
	public class PowerGridValues
	{
	    /// <summary>
		///   Voltage (RMS) between two arbitrary conductors of the installation to be planned. 
		/// </summary>
		public double GridVoltage { get; set; }
		
		/// <summary>
		///   Grid code of the country the installation should be planned for.
		/// </summary>
		public GridCode Grid { get; set; }
		
		/// <summary>
		///   Flag if the installation should be connected to medium or low voltage grid.
		/// </summary>
		public bool IsMediumVoltage { get; set; }
		
		/// <summary>
		///   Number of phases of the installation. Possible values: 1 or 3.
		/// </summary>
		public int PhaseCount { get; set; }
	}
}

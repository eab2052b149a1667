/*
 * Contract for a cell technology record: an int ID, a name, an SDCalculationModell and three
 * doubles named K0, K1 and K2.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public interface ICellTechnology
    {
        /// <summary>
        /// ModuleCellTypeId
        /// </summary>
        int ID { get; set; }

        string Name { get; set; }

        SDCalculationModell CalculationModell { get; set; }

        double K0 { get; set; }
        double K1 { get; set; }
        double K2 { get; set; }
    }
}

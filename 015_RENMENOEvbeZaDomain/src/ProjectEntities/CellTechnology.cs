/*
 * Two cell technology records share the coefficients K0, K1 and K2, and each has its calculation
 * model fixed by its class. The thin-film variant also exposes those three values under the names
 * Es, Ukorr and Cr.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class CellTechnologyStandard : ICellTechnology
    {
        public int ID { get; set; }

        public string Name { get; set; }

        private SDCalculationModell _calculationModell = SDCalculationModell.Standard;
        public SDCalculationModell CalculationModell
        {
            get
            {
                return _calculationModell;
            }
            set
            {
                // Assignments are discarded, so the model stays Standard whatever a caller or
                // loader sets.
                return;
            }
        }

        public double K0 { get; set;}

        public double K1 { get; set; }

        public double K2 { get; set; }
    }

    public class CellTechnologyThinFilmCell : ICellTechnology
    {
        public int ID { get; set; }

        public string Name { get; set; }

        private SDCalculationModell _calculationModell = SDCalculationModell.ThinFilmCell;
        public SDCalculationModell CalculationModell
        {
            get
            {
                return _calculationModell;
            }
            set
            {
                // As in the standard variant, the assigned value is dropped and the model stays
                // ThinFilmCell.
                return;
            }
        }

        /// <summary>
        /// Es, Ukorr and Cr read and write K0, K1 and K2, so either name changes the same stored
        /// value.
        /// </summary>
        public double Es
        {
            get { return K0; }
            set { K0 = value; }
        }

        public double Ukorr
        {
            get { return K1; }
            set { K1 = value; }
        }

        public double Cr
        {
            get { return K2; }
            set { K2 = value; }
        }

        public double K0 { get; set; }
        public double K1 { get; set; }
        public double K2 { get; set; }
    }
}

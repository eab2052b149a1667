/*
 * Plain holder for a generator's name and details, both stored as settable strings.
 */
namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class GeneratorPrintAdapter
    {
        public string GeneratorName { get; set; }
        public string GeneratorDetails { get; set; }
        public GeneratorPrintAdapter()
        {
        }
    }
}

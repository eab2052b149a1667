/*
 * Display targets as distinct powers of two from 1 to 256; without [Flags], ToString shows a
 * combined value as a number.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum DisplayType
    {
        MessageBox = 1,
        MessageBoxPerSession = 2,
        ResultView = 4,
        Help = 8,
        List = 16,
        Note = 32,
        Icon = 64,
        PanelView = 128,
        ProjectPrint = 256
    }
}

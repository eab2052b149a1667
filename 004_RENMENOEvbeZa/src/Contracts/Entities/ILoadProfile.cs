/*
 * Contract for a load profile that exposes only a read-only name.
 */
namespace RENMENO.EvbeZa.Contracts.Entities
{
    public interface ILoadProfile
    {
        string Name { get; }
    }
}

/*
 * Hands out data access objects by type through Get<T>, with Exists<T> to check availability
 * first; the factory is itself an IDataAccess.
 */
namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IDataAccessFactory : IDataAccess
  {
    T Get<T>() where T : IDataAccess;

    bool Exists<T>() where T : IDataAccess;
  }
}

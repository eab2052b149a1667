namespace RENMENO.EvbeZa.Data.DataAccess
{
  /// <summary>
  /// Marker of every data access that a data access factory can hand out.
  /// </summary>
  public interface IDataAccess
  {
  }
}

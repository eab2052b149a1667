namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// This interface provides access to arbitrary repositories.
    /// </summary>
    /// <remarks>
    /// The intention of the repository factory is to provide a means 
    /// to define the business logic independent of the present
    /// repository API. This has several advantages
    /// - In case the repository API changes (during development) this can be dealt with almost 
    /// exclusively in the data access layer code.
    /// - The data access layer code may be reorganized without affecting the remaining code.
    /// - The interface(s) describe a syntactically-well defined (see [1]) subset of the business logic.
    /// 
    /// [1] D.C.Luckham: Partial orderings of event sets and their application to prototyping concurrent, timed systems,
    /// The Journal Of Systems And Software, 21, 253-265, (1993)
    /// 
    /// 
    /// </remarks>
    public interface IRepositoryFactory
    {
        /// <summary>
        /// Provides access to a repository.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>The requested type. Throws an exception if the requested repository cannot be supplied.</returns>
        T Get<T>() where T : class;

        /// <summary>
        /// Returns a boolean value, that has the value "true", if the expected interface is supported and "false" otherwise.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        bool Exists<T>();


        /// <summary>
        /// Clears the cache.
        /// </summary>
        void ClearCache();
    }
}

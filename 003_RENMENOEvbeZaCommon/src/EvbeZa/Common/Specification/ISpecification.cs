/*
 * Declares a generic predicate interface whose combinators all return new specifications, so
 * conditions can be composed and then tested with IsSatisfiedBy.
 */
namespace EvbeZa.Common.Specification
{
    public interface ISpecification<T>
    {
        bool IsSatisfiedBy(T candidate);
        ISpecification<T> And(ISpecification<T> right);
        ISpecification<T> AndNot(ISpecification<T> right);
        ISpecification<T> Or(ISpecification<T> right);
        ISpecification<T> Xor(ISpecification<T> right);
        ISpecification<T> Not();
    }
}

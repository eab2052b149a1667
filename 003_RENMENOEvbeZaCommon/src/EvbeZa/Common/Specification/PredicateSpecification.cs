using System;

namespace EvbeZa.Common.Specification
{
    /// <summary>
    /// A specification that is satisfied whenever the given predicate holds for the candidate.
    /// </summary>
    public class PredicateSpecification<T> : Specification<T>
    {
        private Predicate<T> predicate;

        public PredicateSpecification(Predicate<T> predicate)
        {
            this.predicate = predicate;
        }

        public override bool IsSatisfiedBy(T candidate)
        {
            // A null predicate passed to the constructor only fails here, on first evaluation.
            return predicate(candidate);
        }
    }
}

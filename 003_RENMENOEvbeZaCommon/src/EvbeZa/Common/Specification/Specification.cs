/*
 * Base for composable specifications: a subclass supplies IsSatisfiedBy, and each instance
 * combinator passes this as the left operand to a static factory. That factory wraps the operands
 * in a new combined specification object, so chained calls build up a tree of specifications.
 */
using System;

namespace EvbeZa.Common.Specification
{
    public abstract class Specification<T> : ISpecification<T>
    {
        public abstract bool IsSatisfiedBy(T candidate);

        public ISpecification<T> And(ISpecification<T> right)
        {
            return And(this, right);
        }

        public ISpecification<T> AndNot(ISpecification<T> right)
        {
            return AndNot(this, right);
        }

        public ISpecification<T> Or(ISpecification<T> right)
        {
            return Or(this, right);
        }

        public ISpecification<T> Xor(ISpecification<T> right)
        {
            return Xor(this, right);
        }

        public ISpecification<T> Not()
        {
            return Not(this);
        }

        /// <summary>
        /// The static factories have their own type parameter S, unrelated to T, so they can
        /// combine any two specifications that share an element type.
        /// </summary>
        public static ISpecification<S> And<S>(ISpecification<S> left, ISpecification<S> right)
        {
            return new AndSpecification<S>(left, right);
        }

        public static ISpecification<S> AndNot<S>(ISpecification<S> left, ISpecification<S> right)
        {
            return new AndNotSpecification<S>(left, right);
        }

        public static ISpecification<S> Or<S>(ISpecification<S> left, ISpecification<S> right)
        {
            return new OrSpecification<S>(left, right);
        }

        public static ISpecification<S> Xor<S>(ISpecification<S> left, ISpecification<S> right)
        {
            return new XorSpecification<S>(left, right);
        }

        public static ISpecification<S> Not<S>(ISpecification<S> operand)
        {
            return new NotSpecification<S>(operand);
        }

        /// <summary>
        /// Lets a plain Predicate be used wherever an ISpecification is expected, so it can be
        /// combined with the methods above.
        /// </summary>
        public static ISpecification<S> New<S>(Predicate<S> predicate)
        {
            return new PredicateSpecification<S>(predicate);
        }
    }
}

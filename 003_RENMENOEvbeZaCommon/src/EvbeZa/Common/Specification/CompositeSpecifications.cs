/*
 * Combinators that test one candidate against two rules, or one for Not, and join the results with
 * a boolean operator. Each keeps its operands read-only from construction. And, AndNot and Or use
 * short-circuit operators, so the right rule is not evaluated once the left one decides; Xor
 * always evaluates both.
 */
namespace EvbeZa.Common.Specification
{
    /// <summary>
    /// The combinations that Specification builds from one or two rules.
    /// </summary>
    public class AndSpecification<T> : Specification<T>
    {
        private readonly ISpecification<T> left, right;
        public AndSpecification(ISpecification<T> left, ISpecification<T> right) { this.left = left; this.right = right; }
        public override bool IsSatisfiedBy(T candidate) { return left.IsSatisfiedBy(candidate) && right.IsSatisfiedBy(candidate); }
    }

    public class AndNotSpecification<T> : Specification<T>
    {
        private readonly ISpecification<T> left, right;
        public AndNotSpecification(ISpecification<T> left, ISpecification<T> right) { this.left = left; this.right = right; }
        /// <summary>
        /// The candidate passes when it meets left and fails right; right is only checked when left
        /// holds.
        /// </summary>
        public override bool IsSatisfiedBy(T candidate) { return left.IsSatisfiedBy(candidate) && !right.IsSatisfiedBy(candidate); }
    }

    public class OrSpecification<T> : Specification<T>
    {
        private readonly ISpecification<T> left, right;
        public OrSpecification(ISpecification<T> left, ISpecification<T> right) { this.left = left; this.right = right; }
        public override bool IsSatisfiedBy(T candidate) { return left.IsSatisfiedBy(candidate) || right.IsSatisfiedBy(candidate); }
    }

    public class XorSpecification<T> : Specification<T>
    {
        private readonly ISpecification<T> left, right;
        public XorSpecification(ISpecification<T> left, ISpecification<T> right) { this.left = left; this.right = right; }
        /// <summary>
        /// Exclusive or: true/false gives true, true/true and false/false give false.
        /// </summary>
        public override bool IsSatisfiedBy(T candidate) { return left.IsSatisfiedBy(candidate) ^ right.IsSatisfiedBy(candidate); }
    }

    public class NotSpecification<T> : Specification<T>
    {
        private readonly ISpecification<T> operand;
        public NotSpecification(ISpecification<T> operand) { this.operand = operand; }
        public override bool IsSatisfiedBy(T candidate) { return !operand.IsSatisfiedBy(candidate); }
    }
}

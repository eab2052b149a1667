using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace RENMENO.EvbeZa.Common.Reflection
{
    /// <summary>
    /// Reads member names out of expressions and compares types and values.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// The name of the member the lambda's body reads, e.g. "Name" for x => x.Location.Name;
        /// for a comparison or negation the member on its (left) side. Null when there is none.
        /// </summary>
        public static string ResolveMember(this LambdaExpression expression)
        {
            var member = FindMember(expression.Body);
            return member == null ? null : member.Member.Name;
        }

        public static string ResolveMember<T, TValue>(this Expression<Func<T, TValue>> expression)
        {
            return ResolveMember((LambdaExpression)expression);
        }

        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return ResolveMember(expression);
        }

        /// <summary>
        /// Every member (property or field) read anywhere in the lambda, each once.
        /// </summary>
        public static IEnumerable<MemberInfo> ResolveInvolvedMembers(this LambdaExpression expression)
        {
            var collector = new MemberCollector();
            collector.Visit(expression.Body);
            return collector.Members.Distinct().ToList();
        }

        public static bool IsDifferent(object first, object second)
        {
            return !Equals(first, second);
        }

        /// <summary>
        /// True when <paramref name="toCheck"/> is or derives from a closed form of the open generic type.
        /// </summary>
        public static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                var current = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (current == generic)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        private static MemberExpression FindMember(Expression body)
        {
            while (true)
            {
                if (body is MemberExpression)
                {
                    return (MemberExpression)body;
                }
                if (body is UnaryExpression)
                {
                    body = ((UnaryExpression)body).Operand;
                }
                else if (body is BinaryExpression)
                {
                    body = ((BinaryExpression)body).Left;
                }
                else
                {
                    return null;
                }
            }
        }

        private class MemberCollector : ExpressionVisitor
        {
            public readonly List<MemberInfo> Members = new List<MemberInfo>();

            protected override Expression VisitMember(MemberExpression node)
            {
                if (node.Member is PropertyInfo || node.Member is FieldInfo && node.Expression is ParameterExpression)
                {
                    Members.Add(node.Member);
                }
                return base.VisitMember(node);
            }
        }
    }
}

/*
 * A bracketed group of keyword expressions. Each child carries the Operator that joins it to the
 * result of the children before it. The group's own Operator is how the parent combines the group.
 * ToString renders text like AND ( AND "a" OR "b").
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Solnolia.Common.Components.Keywords {
    class ExpressionGroup : IExpression {
        public ExpressionGroup() {
            InnerExpressions = new List<IExpression>();
        }

        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append(Operator.ToString().ToUpper());
            sb.Append(" (");
            foreach (var expression in InnerExpressions) {
                sb.Append(" ");
                sb.Append(expression);
            }
            sb.Append(")");
            return sb.ToString();
        }

        #region Implementation of IExpression

        public Operator Operator { get; set; }

        public List<IExpression> InnerExpressions { get; private set; }

        /// <summary>
        /// Folds the children left to right with no precedence. And and Not start from true, and Or
        /// starts from false. Not acts as AND NOT. For example, [AND a, OR b, NOT c] on a component
        /// with only c gives false, then false, then false.
        /// </summary>
        public bool Match(IComponent component) {
            bool? result = null;
            foreach (var expression in InnerExpressions) {
                switch (expression.Operator) {
                    case Operator.And:
                        result = (result ?? true) && expression.Match(component);
                        break;

                    case Operator.Or:
                        result = (result ?? false) || expression.Match(component);
                        break;

                    case Operator.Not:
                        result = (result ?? true) && !expression.Match(component);
                        break;
                    default:
                        // Operator.None or any other value on a child stops matching with an
                        // exception.
                        throw new ArgumentException("Unknown operator: " + expression.Operator);
                }
            }
            // An empty group never sets result, so it matches nothing.
            return result == true;
        }

        #endregion
    }
}

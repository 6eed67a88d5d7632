using TORLANOR.ThermaDataStudio.AddInViews.Standard;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace MSDataViewer.AddInViews.Standard
{
    public static class NotifyExtensions
    {
        /// <summary>
        /// Raises a change for the property named by an expression such as () =&gt; this.Name; the
        /// sender is the object that owns the property.
        /// </summary>
        public static void Notify(this EventHandler<TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs> eventHandler, Expression<Func<object>> expression)
        {
            if (eventHandler == null)
                return;

            LambdaExpression lambdaExpression = expression;

            MemberExpression memberExpression;

            // Value-type properties are boxed to object, which wraps the member access in a
            // Convert node.
            if (lambdaExpression.Body is UnaryExpression)
            {
                UnaryExpression unaryExpression = lambdaExpression.Body as UnaryExpression;
                memberExpression = unaryExpression.Operand as MemberExpression;
            }
            else
            {
                memberExpression = lambdaExpression.Body as MemberExpression;
            }

            // If we don't have a member expression by now, we're probably not going to.
            if (memberExpression == null)
                return;

            // If our member expression's expression isn't a constant one, we're dynamic. Nope!
            ConstantExpression constantExpression = memberExpression.Expression as ConstantExpression;
            // Only member access on a captured instance has a constant target; anything else
            // raises nothing.
            if (constantExpression == null)
                return;

            // Casting our member expression's member to a PropertyInfo is safe.
            PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
                return;

            // Finally call the event handler
            foreach (var evt in eventHandler.GetInvocationList())
            {
                // Each handler is invoked separately with DynamicInvoke, so an exception from one
                // stops the rest.
                evt.DynamicInvoke(constantExpression.Value, new TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs(propertyInfo.Name));
            }
        }
    }
}

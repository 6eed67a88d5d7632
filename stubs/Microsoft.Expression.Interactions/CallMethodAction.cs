// Stand-in for the Blend SDK's Microsoft.Expression.Interactivity.Core.CallMethodAction (not served): calls the named
// public method of the target object.
using System.Windows;

namespace Microsoft.Expression.Interactivity.Core
{
    public class CallMethodAction
    {
        public object TargetObject { get; set; }

        public string MethodName { get; set; }

        public void Invoke(object parameter)
        {
            TargetObject?.GetType().GetMethod(MethodName, System.Type.EmptyTypes)?.Invoke(TargetObject, null);
        }
    }
}

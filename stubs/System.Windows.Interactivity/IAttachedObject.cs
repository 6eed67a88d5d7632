// Stand-in for the Blend SDK's System.Windows.Interactivity.IAttachedObject (not served).
namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}

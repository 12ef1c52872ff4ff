// Stand-in for System.Windows.Interactivity's Behavior<T> (Blend SDK), which the package registry
// does not serve. Attach sets AssociatedObject and calls OnAttached; Detach calls OnDetaching and
// clears it.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}

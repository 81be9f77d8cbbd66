namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// Short entry point for creating views: ZView.Create&lt;T&gt;() is MonoView.Create&lt;T&gt;().
    /// </summary>
    public static class ZView
    {
        public static MonoView.CreateViewRequest<T> Create<T>() where T : MonoView
        {
            return MonoView.Create<T>();
        }
    }
}

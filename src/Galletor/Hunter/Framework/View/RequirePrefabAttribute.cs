using System;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// The Resources path of the prefab a view is created from, e.g.
    /// [RequirePrefab("GUI/Dialog/ConfirmDialog")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class RequirePrefabAttribute : Attribute
    {
        private readonly string mPath;

        public RequirePrefabAttribute(string path)
        {
            mPath = path;
        }

        /// <summary>
        /// Names where the prefab is kept; every view prefab is kept in Resources.
        /// </summary>
        public RequirePrefabAttribute(string path, EResourcesType resourcesType)
            : this(path)
        {
        }

        public string Path
        {
            get { return mPath; }
        }
    }
}

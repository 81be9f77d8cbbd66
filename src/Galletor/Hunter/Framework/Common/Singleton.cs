using System;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// One shared instance of a plain class, made on first use. Used as Singleton&lt;X&gt;.Instance,
    /// or as the base of X so that X.Instance reads the same object.
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // The constructor may be non-public, so the class can keep others from making
                    // a second one.
                    mInstance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return mInstance;
            }
        }

        public static T GetInstance()
        {
            return Instance;
        }
    }
}

using System;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// Marks a MonoBehaviour that lives once, on its own object that outlasts scene loads, and is
    /// reached through SingletonMono.GetInstance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SingletonMonoAttribute : Attribute
    {
    }
}

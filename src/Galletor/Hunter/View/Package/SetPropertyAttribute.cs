using UnityEngine;

namespace Galletor.Hunter.View.Package
{
    /// <summary>
    /// Marks a serialized field whose value the inspector sets through the property Name of the
    /// same class, so that what the property does on a change also happens in the editor.
    /// </summary>
    public class SetPropertyAttribute : PropertyAttribute
    {
        public SetPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

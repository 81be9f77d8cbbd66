/*
 * Holds a private field for the current artifact object; its Awake does nothing.
 */
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
    public class ArtifactParent : MonoBehaviour
    {
        private GameObject _curArtifact;
        // Use this for initialization
        void Awake()
        {
           
        }
    }
}

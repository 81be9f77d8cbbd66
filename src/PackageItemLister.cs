/*
 * An empty MonoBehaviour: attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PackageItemLister : MonoBehaviour
{   
}

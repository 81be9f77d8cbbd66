using System;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class MeshUvAnimation : MonoBehaviour
{

    /// <summary>
    /// 材料数组下标
    /// </summary>
    public int Index;
    /// <summary>
    /// 坐标偏移速度
    /// </summary>
    public Vector2 Speed;
    Renderer mRenderer;

    // Use this for initialization
    protected void Start()
    {
        mRenderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    protected void Update()
    {
        // An Index outside the material array does nothing.
        if (Index >= mRenderer.sharedMaterials.Length) return;
        Material shareMat = mRenderer.sharedMaterials[Index];
        // This edits the shared material, so every renderer using it scrolls, and offsets add up
        // across components.
        shareMat.mainTextureOffset += Speed * Time.deltaTime;
    }
}

/*
 * Plays the cells of a UVImage grid in order, advancing one cell every 1/FrameRate seconds while
 * IsPlayer is true.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UV播放
/// </summary>
public class UVAnimation : UVImage
{
    public int FrameRate = 30;

    private float _frameSecends;
    private float _lastTime;
    public int _curIndex;

    public bool IsPlayer = true;

    public void SetConfig(int row, int column, int childCount = 0, int frameRate = 30, bool isPlayer = true)
    {
        Row = row;
        Column = column;
        ChildCount = childCount;
        FrameRate = frameRate;
        IsPlayer = isPlayer;
    }

    protected override void Init()
    {
        base.Init();
        _curIndex = 1;
        // At 30 fps the interval is about 0.033 s. Start runs Init again, so values set by
        // SetConfig after AddComponent take effect.
        _lastTime = _frameSecends = 1f / FrameRate;
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (!IsPlayer)
            return;
        _lastTime -= Time.deltaTime;
        if (_lastTime > 0)
            return;
        SetCur(_curIndex++);
        // Adding the interval, instead of resetting the timer, keeps leftover time, but only one
        // frame advances per Update.
        _lastTime += _frameSecends;
    }
}

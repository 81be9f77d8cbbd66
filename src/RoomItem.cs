/*
 * A pooled reward pickup: Init sets the icon, scale and count text for the room type and then puts
 * the item at a random spot on the map. The gold and exp rooms also set a gold-colored text, while
 * the material room keeps the text's current color. Any other room ID only places and shows the
 * item.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Combat.Maps;

public class RoomItem : MonoBehaviour
{

    public TextMesh mTextMesh;
    public SpriteRenderer mSprite;

    public void Init(long count, GodHeadRoomController.RoomID roomID, int itemID = 0)
    {
        if (roomID == GodHeadRoomController.RoomID.simple)
        {
            mSprite.sprite = ResourcesUtil.LoadSprite("icon/icon-gold");
            mTextMesh.text = GetCountName(count);
            mTextMesh.color = new Color32((byte)255, (byte)191, (byte)0, (byte)255);
            mSprite.transform.localScale = Vector3.one * 2;
        }

        if (roomID == GodHeadRoomController.RoomID.exp)
        {
            mSprite.sprite = ResourcesUtil.LoadSprite("icon/icon-diamond-room");
            mTextMesh.text = GetCountName(count);
            mTextMesh.color = new Color32((byte)255, (byte)191, (byte)0, (byte)255);
            mSprite.transform.localScale = Vector3.one * 1.8f;
        }

        if (roomID == GodHeadRoomController.RoomID.material)
        {
            mSprite.sprite = ResourcesUtil.LoadSprite("icon/roomitem_" + itemID);
            mTextMesh.text = GetCountName(count);
            mSprite.transform.localScale = Vector3.one * 1f;
        }

        transform.SetParent(Map.Instance.transform, false);
        transform.localPosition = GetRomdonPos();
        gameObject.SetActive(true);
    }

    private Vector3 GetRomdonPos()
    {
        // The item is placed at local x from -9 to 9 and z from -4 to 20, on the ground plane of
        // the map.
        float posX = UnityEngine.Random.Range(-9f, 9f);
        float posZ = UnityEngine.Random.Range(-4f, 20f);
        return new Vector3(posX, 0, posZ);
    }

    /// <summary>
    /// A count of 1 shows no text. Above 100000000 the count is shown in 亿, so 250000000 gives
    /// "2.5亿". Above 10000 it is shown in 万, so 123456 gives "12.3万". Since the checks use strict
    /// &gt;, exactly 10000 is shown as "10000".
    /// </summary>
    private string GetCountName(long count)
    {
        if (count == 1)
        {
            return string.Empty;
        }
        if (count > 10000 * 10000)
        {
            return (count / (10000.0f * 10000)).ToString("f1") + "亿";
        }
        else
        if (count > 10000)
        {
            return (count / 10000.0f).ToString("f1") + "万";
        }
        else
        {
            return count.ToString();
        }
    }
}

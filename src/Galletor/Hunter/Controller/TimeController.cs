/*
 * Counts down the wait before the next bag slot opens by itself, then asks the server to open it.
 * Awake publishes the component as _instance. StartTime loads the duration for a slot index from
 * the static bag table and starts a once-per-second coroutine. When the count hits zero, OnTimeOk
 * records the index and posts the expansion request; on success it moves to the next index and
 * starts again. CloseTime stops the countdown.
 */
using System;
using System.Collections;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

namespace Galletor.Hunter.Controller
{
  public class TimeController : MonoBehaviour
  {
    //格子自动增加倒计时时间
    public static TimeController _instance;
    private int _time;
    private int _index;
    private List<int> _indexAll = new List<int>(); 

    public int BagTime
    {
      get { return _time; }
      set { _time = value; }
    }

    public int Index
    {
      get { return _index; }
      set { _index = value; }
    }

    public List<int> IndexAll
    {
      get { return _indexAll; }
      set { _indexAll = value; }
    }

    public void Awake()
    {
      _instance = this;
    }

    public void StartTime(int time, int index)
    {
      // Stopping by name before starting keeps a single countdown running; both calls use the
      // string form so they match.
      StopCoroutine("UpdateTime");
      // The duration is the table entry's times text for this index, parsed with int.Parse, which
      // throws on non-numeric text.
      _time = int.Parse(Singleton<StaticHttpData>.Instance.GetBag(index).times);
      _index = index;
      StartCoroutine("UpdateTime");
    }

    public void CloseTime()
    {
      StopCoroutine("UpdateTime");
    }

    public int GetTime()
    {
      return _time;
    }

    private IEnumerator UpdateTime()
    {
      yield return new WaitForSeconds(1.0f);
      while (true)
      {
        if (_time > 0)
        {
          _time -= 1;
          // Fires only on the step from 1 to 0; a timer already at 0 just idles.
          if (_time == 0)
          {
            _indexAll.Add(_index);
            OnTimeOk();
          }
        }
        yield return new WaitForSeconds(1.0f);
      }
    }

    public void OnTimeOk()
    {
      StopCoroutine("UpdateTime");
      WWWForm form = new WWWForm();
      form.AddField("orderNum", _index.ToString());
      form.AddField("type", "1");
      form.AddField("coins", string.Empty);
      HTTP.json(Framework.Config.Config.HTTPROOT + UrlConfig.PACKAGE_EXPAND, form, (_gameResponse) =>
        {
          // A non-empty message is shown and the countdown stays stopped; otherwise the index
          // advances by one and the next countdown starts.
          if (!string.IsNullOrEmpty(_gameResponse.msg))
          {
            TopMsgController.Instance.showMsg(_gameResponse.msg);
          }
          else
          {
            _index += 1;
            StartTime(int.Parse(Singleton<StaticHttpData>.Instance.GetBag(_index).times), _index);
          }
        });
    }
  }
}

/*
 * Unit checks for framework singletons, driven by Engine.Frames. They cover the dialog stack,
 * event priorities, language lookup, alarms on game time, the settings' platform, M6Main's delayed
 * call and HTTP.JsonAct against a local server. Tests that touch a shared instance undo what they
 * added, by clearing dialogs, removing listeners or destroying objects, because later tests reuse
 * the same instances.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Dialog;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Hunter.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void ShownDialogIsCurrentAndCloseRunsItsCallbackOnceAndLeaves()
        {
            DialogSystem.Instance.ShowTipsDialog("first");
            var first = DialogSystem.Instance.CurDialog;
            DialogSystem.Instance.ShowConfirmDialog("second");
            var second = DialogSystem.Instance.CurDialog;
            Assert.IsType<TipsDialog>(first);
            Assert.IsType<ConfirmDialog>(second);
            // Two frames pass before the close so that both dialogs are up.
            Engine.Frames(2);

            int closed = 0;
            second.mCloseCallBack = new UnityEvent();
            second.mCloseCallBack.AddListener(() => closed++);
            second.close();
            second.mCloseCallBack.Invoke();
            Engine.Frames(1);

            Assert.Equal(1, closed);
            Assert.Same(first, DialogSystem.Instance.CurDialog);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // closed dialog was destroyed while the first one became current again.
            Assert.True(second == null);
            DialogSystem.Instance.Clear();
        }

        [Fact]
        public void EventListenersRunByPriorityAndNotAfterRemoval()
        {
            var calls = new List<string>();
            Action<object[]> low = args => calls.Add("low " + args[0]);
            Action<object[]> normal = args => calls.Add("normal " + args[0]);
            EventManager.Instance.RegisterEvent(EventKey.OnViewShowEvent, low, EventManager.Priority.low);
            EventManager.Instance.RegisterEvent(EventKey.OnViewShowEvent, normal);
            // Normal priority runs before low even though low registered first. After normal is
            // removed, the second trigger reaches only low.
            EventManager.Instance.TriggerEvent(EventKey.OnViewShowEvent, 1);
            EventManager.Instance.RemoveListening(EventKey.OnViewShowEvent, normal);
            EventManager.Instance.TriggerEvent(EventKey.OnViewShowEvent, 2);
            // Removing low as well leaves nothing from this test on the shared event.
            EventManager.Instance.RemoveListening(EventKey.OnViewShowEvent, low);

            Assert.Equal(new[] { "normal 1", "low 1", "low 2" }, calls);
        }

        [Fact]
        public void ReplaceTextFillsTheArgumentsIntoTheTableText()
        {
            var language = new LanguageSystem();
            language.UpdateLanguage(new[]
            {
                new LanguageVO { section = "dialog", key = "level up", value = "Lv.{0} {1}!" },
            });
            // {0} and {1} take 12 and "Hunter" in order; a missing key comes back as the key
            // itself.
            Assert.Equal("Lv.12 Hunter!", language.getReplaceTxt("dialog", "level up", 12, "Hunter"));
            Assert.Equal("missing", language.getText("dialog", "missing"));
        }

        [Fact]
        public void AlarmFiresAfterItsGameTimeOnTheEnginesFrames()
        {
            bool fired = false;
            TimeManager.Instance.RegisterAlarm(new Alarm(TimeManager.NowServerMs + 1000, () => fired = true));
            // 25 frames at 1/30 s are about 0.83 s, short of the 1000 ms alarm; 10 more make about
            // 1.17 s, which is past it.
            Engine.Frames(25);
            Assert.False(fired);
            Engine.Frames(10);
            Assert.True(fired);
        }

        [Fact]
        public void SettingsFileGivesThePlatform()
        {
            UpgradeConfig.Reset();
            Assert.Equal("ANDROID_DEFAULT", UpgradeConfig.PlatFormName);
        }

        [Fact]
        public void DelayExecuteRunsTheActionAfterTheDelay()
        {
            var main = new GameObject("M6Main").AddComponent<M6Main>();
            // Start resets the game and stops every coroutine on M6Main.
            Engine.Frames(1);
            bool ran = false;
            main.DelayExecute(1f, () => ran = true);
            // The same frame arithmetic as the alarm: 1 s falls between 25 and 35 frames.
            Engine.Frames(25);
            Assert.False(ran);
            Engine.Frames(10);
            Assert.True(ran);
            UnityEngine.Object.Destroy(main.gameObject);
            Engine.Frames(1);
        }

        [Fact]
        public void JsonActHandsTheParsedAnswerAndAnErrorAsIsError()
        {
            using var server = new TestServer(act => act == "User.main"
                ? "{\"code\":0,\"msg\":\"\",\"data\":{\"user\":{\"nickname\":\"hunter\"}}}"
                : "{\"code\":3,\"msg\":\"no act\",\"data\":null}");
            Galletor.Hunter.Framework.Config.Config.HTTPROOT = server.Root;

            GameResponse ok = null, error = null;
            HTTP.JsonAct("?act=User.main", new WWWForm(), ret => ok = ret, false, true);
            // A null form is accepted. The unknown act gets code 3, and its msg comes through on
            // the error response.
            HTTP.JsonAct("?act=User.unknown", null, ret => error = ret, false, true);
            // Frames are pumped until both callbacks have run or 300 frames pass.
            for (int i = 0; i < 300 && (ok == null || error == null); i++)
            {
                Engine.Frames(1);
                System.Threading.Thread.Sleep(5);
            }

            Assert.False(ok.IsError);
            Assert.Equal("hunter", (string)ok.data["user"]["nickname"]);
            Assert.True(error.IsError);
            Assert.Equal("no act", error.msg);
        }
    }
}

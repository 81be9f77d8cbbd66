/*
 * Shows a simulated loading bar. Show registers a tick and starts at 0; each tick adds a small
 * random step until progress reaches 99. Close stops ticking, sets 100, and closes on the next
 * frame before running its callback.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Login;

namespace Galletor.Hunter.Controller.Login
{
    public class LoginLoadingController : BasicSceneController<LoginLoadingView>, ITick
    {
        private int _curProgress;
        private int _curStatus;

        static readonly LoginLoadingController mInstance = new LoginLoadingController();

        public LoginLoadingController() : base()
        {
            
        }

        public override void Show()
        {
            TimeManager.Instance.RegisterTick(this);
            _curStatus = 1;
            _curProgress = 0;
            base.Show();
        }

        public void Close(Action callback)
        {
            TimeManager.Instance.UnRegisterTick(this);
            _curProgress = 100;
            View.SetProgress(_curProgress);
            M6Main.Instance.ExecuteAtNextFrame(() =>
            {
                Close();
                callback.Invoke();
            });

        }

        public void SetStatus(int status)
        {
            _curStatus = status;
        }

        public static LoginLoadingController Instance
        {
            get
            {
                return mInstance;
            }
        }

        public void Tick(float deltatime)
        {
            // A status below 1 pauses progress.
            if (_curStatus < 1)
            {
                return;
            }
            if (_curProgress >= 99)
            {
                return;
            }
            // The integer Random.Range excludes its maximum, so each step is 0 to 2; from 98 a
            // step of 2 reaches 100.
            _curProgress += UnityEngine.Random.Range(0, 3);
            View.SetProgress(_curProgress);
        }
    }
}

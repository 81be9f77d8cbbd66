/*
 * Turns press-and-hold on this button into a voice recording that is saved and posted through
 * MicroPhoneController when the finger lifts. Pressing starts recording and a once-per-second
 * coroutine that counts elapsed seconds into _recordTime and refreshes the on-screen counter.
 * Releasing stops recording, hides the info panel and, if at least one tick passed, saves and
 * posts the clip under a name built from the user's Uid and the server time. After 30 ticks the
 * coroutine calls the release handler itself. Both pointer handlers do nothing unless Start's
 * controller initialisation succeeded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Framework.Log;

namespace Galletor.Hunter.View.MainInterFace
{
    public class MicroPhoneBtn : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Taken from the singleton when the component is constructed, so both pointer handlers and
        /// the coroutine share the same controller.
        /// </summary>
        private MicroPhoneController _microphoneContro = MicroPhoneController.Instance;
        public GameObject ShowInfo;
        public Text InfoText;
        public Text TipsText;

        public AudioSource AudioS;

        /// <summary>
        /// _recordTime is the last tick the coroutine wrote; a release reads it as the recorded
        /// length and resets it to 0 after posting.
        /// </summary>
        private int _recordServerTime;
        private int _recordTime;
        private bool _isSuccess;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isSuccess)
                if (_microphoneContro.StartRecord(AudioS))
                {
                    StartCoroutine(TimeDown());
                    ShowInfo.gameObject.SetActive(true);
                }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isSuccess)
                if (_microphoneContro.StopRecord(AudioS))
                {
                    ShowInfo.gameObject.SetActive(false);

                    // Releases before the first tick advanced leave _recordTime at 0, so nothing
                    // is saved or posted.
                    if (_recordTime < 1)
                        return;

                    var fileName = UserModel.Instance.Uid + TimeManager.NowServer;

                    // Ticks start at 0, so one is added for the length: releasing after the third
                    // tick has _recordTime 2 and passes 3.
                    _microphoneContro.SaveClipData(AudioS, fileName, _recordTime + 1);

                    _microphoneContro.PostVoice(fileName, _recordTime + 1);

                    _recordTime = 0;
                }
        }

        private void Start()
        {
            _isSuccess = _microphoneContro.Initilize();
            AudioS.playOnAwake = false;
        }

        private IEnumerator TimeDown()
        {
            var time = 0;
            while (time < 30)
            {
                // Each pass sets _recordTime to time, so on the next check they differ by exactly
                // one; any other gap means _recordTime was changed elsewhere, such as reset by a
                // release, and this loop stops.
                if (_microphoneContro.isRecording == false || time - _recordTime > 1 || time < _recordTime)
                {
                    Debug.Log("IsRecording false");
                    yield break;
                }

                _recordTime = time;
                SetTipsText(_recordTime);
                yield return new WaitForSeconds(1);
                time++;
            }

            if (time >= 30)
            {
                MLogger.Log("RECORD_TIME is out! stop record!");
                // Passing null is harmless because OnPointerUp never reads its argument; here
                // _recordTime is 29, so the saved length is 30.
                OnPointerUp(null);
            }

            yield return 0;
        }

        private void SetTipsText(int time)
        {
            InfoText.text = time.ToString();
            TipsText.text = LanguageSystem.Instance.getText("MicroPhoneBtn", "voice_input");
            // The label is reset each second and then gains one dot at about 0.33 s and another at
            // about 0.66 s, so the dots animate once per tick.
            M6Main.Instance.DelayExecute(0.33f, () =>
            {
                TipsText.text += ".";
                M6Main.Instance.DelayExecute(0.33f, () =>
                {
                    TipsText.text += ".";
                });
            });
        }
    }
}

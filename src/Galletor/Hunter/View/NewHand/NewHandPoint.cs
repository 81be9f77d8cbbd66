/*
 * Bobs a guide pointer around the position it has when Show or ShowRotation is called. It
 * alternates two linear 0.5 s DOTween moves, each starting the other on completion.
 */
using UnityEngine;
using DG.Tweening;

namespace Galletor.Hunter.View.NewHand
{
    public class NewHandPoint : MonoBehaviour
    {
        bool show = false;
        Vector3 Pos;

        /// <summary>
        /// 新手指引上下滑动效果 rotation
        /// </summary>
        public void ShowRotation()
        {
            Pos = transform.localPosition;
            transform.localRotation = new Quaternion(0f, 0f, 180f,0f);
            MoveUp();
        }

        public void Show()
        {
            Pos = transform.localPosition;
            transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            MoveUp();
        }

        /// <summary>
        /// With Pos.y 100, MoveUp jumps to 120 and tweens to 80; MoveDown then jumps to 80 and
        /// tweens back to 120. z is always forced to 0.
        /// </summary>
        void MoveDown()
        {
            transform.localPosition = new Vector3(Pos.x, Pos.y - 20f, 0f);
            transform.DOLocalMove(new Vector3(Pos.x, Pos.y + 20f, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(MoveUp);
        }
        void MoveUp()
        {
            transform.localPosition =new Vector3( Pos.x,Pos.y + 20f,0f);
            transform.DOLocalMove(new Vector3(Pos.x, Pos.y - 20f, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(MoveDown);
        }
    }
}

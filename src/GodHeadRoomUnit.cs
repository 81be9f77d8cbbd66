/*
 * Makes one godhead unit attack the boss on a loop: Update adds up frame time and plays the attack
 * animation and effect every mAttackCD seconds. The loop waits while the boss's HP is 0.
 * UpdateUnit has to set the speed first. Until then mSpeed is 0, the cooldown is infinite and no
 * attack plays.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Maps;

public class GodHeadRoomUnit : MonoBehaviour
{
    private Unit mUnit;

    public float mSpeed;
    public float mAttackCD;

    public void Init(Unit unit)
    {
        mUnit = unit;
    }

    public void UpdateUnit(float speed)
    {
        mSpeed = speed;
        // Example: a speed of 1.5 gives one attack every 0.667 s, with the animation also sped up
        // 1.5 times.
        mAttackCD = 1 / mSpeed;
    }

    private float timer;

    public void Update()
    {
        // While the boss exists at 0 HP, the timer stays at 0, so the first attack after the pause
        // waits a full cooldown.
        if (GodHeadRoomController.Instance.Model.mBossUnit && GodHeadRoomController.Instance.Model.mBossUnit.Properties.Hp == 0)
        {
            timer = 0;
            return ;
        }

        timer += Time.deltaTime;
        if (timer >= mAttackCD)
        {
            timer = 0;
            PlayCustom(mUnit, "atk", mSpeed);
            mUnit.Effect.Play("r_dg_white");
        }
    }

    private void PlayCustom(Unit unit, string name, float speedRate)
    {
        string animStr = name;

        // Mounted units use the "r_" mount clips for the attack, idle and death names; other names
        // are passed through unchanged.
        if (unit.Mount.Root)
        {
            switch (animStr)
            {
                case "skill1":
                case "atk":
                    animStr = "r_atk";
                    break;
                case "std":
                    animStr = "r_std";
                    break;
                case "die":
                    animStr = "r_die";
                    break;
            }
        }
        unit.Animation.PlayCustom(animStr, speedRate);
    }
}

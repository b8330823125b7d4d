/*
 * Marks a SkinCell as the right arm skin and exposes the last one awakened through the static
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class SkinRightArm : SkinCell
    {
        public static SkinRightArm instance;

        private void Awake()
        {
            instance = this;
        }
    }
}

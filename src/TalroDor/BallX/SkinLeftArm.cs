/*
 * Marks a SkinCell as the left arm skin and exposes the last one awakened through the static
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class SkinLeftArm : SkinCell
    {

        public static SkinLeftArm instance;

        private void Awake()
        {
            instance = this;
        }
    }
}

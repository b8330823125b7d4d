/*
 * Marks a SkinCell as the body skin and exposes the last one awakened through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class SkinBody : SkinCell
    {
        public static SkinBody instance;
        private void Awake()
        {
            instance = this;
        }
    }
}

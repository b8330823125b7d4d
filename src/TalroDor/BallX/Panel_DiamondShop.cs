/*
 * Diamond shop panel that fills its cells from the shop data and shows the current gold count each
 * time it opens. InitData also publishes the panel through the static instance field.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TalroDor.BallX
{
    public class Panel_DiamondShop : PanelCore
    {
        public static Panel_DiamondShop     instance = null;
        [SerializeField] private Model_DiamondCell[] _cellList = null;

        [SerializeField] private Text  _goldNum = null;

        private void Start()
        {
            InitData();
        }
        public override void InitData()
        {
            base.InitData();
            instance = this;
            UpdateGold();
        }

        protected override void PrePareOpen()
        {
            // Cells map to diamondDetailList by index, so that list needs at least as many entries
            // as there are cells.
            for (int i = 0; i < _cellList.Length; i++)
            {
                _cellList[i].UpdateData(DataShop.instance.diamondDetailList[i]);
            }
            UpdateGold();
        }

        public void UpdateGold()
        {
            _goldNum.text = "X" + Utils.currentGold;
        }
    }
}

/*
 * Condition that stays true only until its key has been recorded in the global flowchart, so its
 * branch runs once per key. The key is built when the command is added, or on entry if it is
 * blank.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fungus
{
    [ExecuteInEditMode]
    public class Once : Condition
    {
        [SerializeField] string key;
        public string Key { get { return key; } }
        
        public override void OnEnter()
        {
            CheckToRefreshKey();
            // The base call evaluates the condition before the key is recorded, so the first pass
            // sees it unencountered. The key is then recorded on every pass.
            base.OnEnter();
            GlobalFlowchart.GetFlowchart().AddEncounteredCommandOnce(Key);
        }

        protected override bool EvaluateCondition()
        {
            if(GlobalFlowchart.GetFlowchart().CheckIfEncounteredCommandOnce(Key)) { return false; }
            return true;
        }

        public void RefreshKey()
        {
            // e.g. scene "Town", flowchart "Flowchart", block "Start" and itemId 4 give
            // "Town.Flowchart.Start.4".
            key = SceneManager.GetActiveScene().name + "." + GetFlowchart().name + "." + ParentBlock.BlockName + "." + itemId;
        }
        
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }

        #region Public members

        public override void OnCommandAdded(Block parentBlock)
        {
            RefreshKey();
        }
        
        /// <summary>
        /// Only a blank or whitespace key is rebuilt; an existing key is kept even if the block is
        /// later renamed.
        /// </summary>
        public void CheckToRefreshKey()
        {
            if(string.IsNullOrWhiteSpace(Key))
            {
                RefreshKey();
            }
        }
        
        #endregion

        protected override bool HasNeededProperties()
        {
            return true;
        }

        public override string GetSummary()
        {
            return key;
        }
    }
}

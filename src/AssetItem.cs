using System.Collections.Generic;
using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// One load request for ResourcesManager: the bundle, the asset names to load from it, and
    /// what was loaded for each name (null where it failed).
    /// </summary>
    public class AssetItem
    {
        public string AssetBundleName;
        public List<string> AssetNameList = new List<string>();
        public Dictionary<string, Object> AssetObjectDic = new Dictionary<string, Object>();

        public bool HotUpdate { get; private set; }
        public Callback<AssetItem> FinishCallBack { get; private set; }

        public AssetItem(string assetBundleName, string assetName)
        {
            AssetBundleName = assetBundleName;
            AssetNameList.Add(assetName);
        }

        public AssetItem SetFinishCallBack(Callback<AssetItem> cb)
        {
            FinishCallBack = cb;
            return this;
        }

        /// <summary>
        /// A hot-update item is looked for first among the downloaded updates.
        /// </summary>
        public AssetItem SetHotUpdate(bool hotUpdate)
        {
            HotUpdate = hotUpdate;
            return this;
        }
    }
}

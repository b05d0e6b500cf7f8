using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// Loads the assets of an AssetItem from its AssetBundle: a hot-update item from
    /// persistentDataPath, where updates are downloaded, if the bundle is there, else from
    /// streamingAssetsPath.
    /// </summary>
    public class ResourcesManager
    {
        private static ResourcesManager _instance = null;
        public static ResourcesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResourcesManager();
                }
                return _instance;
            }
        }

        private Dictionary<string, AssetBundle> _bundleDic = new Dictionary<string, AssetBundle>();

        public void Load(AssetItem item)
        {
            AssetBundle bundle = null;
            if (!_bundleDic.TryGetValue(item.AssetBundleName, out bundle))
            {
                if (item.HotUpdate)
                {
                    bundle = AssetBundle.LoadFromFile(Path.Combine(Application.persistentDataPath, item.AssetBundleName));
                }
                if (bundle == null)
                {
                    bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, item.AssetBundleName));
                }
                if (bundle != null)
                {
                    _bundleDic.Add(item.AssetBundleName, bundle);
                }
            }

            // A missing bundle or asset is put in as null, for the caller to report.
            foreach (string assetName in item.AssetNameList)
            {
                item.AssetObjectDic[assetName] = bundle != null ? bundle.LoadAsset(assetName) : null;
            }

            if (item.FinishCallBack != null)
            {
                item.FinishCallBack(item);
            }
        }

        /// <summary>
        /// Unloads the item's bundle; the assets already loaded from it stay usable.
        /// </summary>
        public void UnLoad(AssetItem item)
        {
            AssetBundle bundle = null;
            if (_bundleDic.TryGetValue(item.AssetBundleName, out bundle))
            {
                bundle.Unload(false);
                _bundleDic.Remove(item.AssetBundleName);
            }
        }
    }
}

/*
 * Preloads chapter prefabs behind the loading screen. Start shows the screen and starts a
 * coroutine that loads the Chapter1 asset bundle from streaming assets and reads the "PreLoad"
 * JSON. The coroutine collects comma-separated asset names for Chapter1, instantiates each prefab
 * found in the bundle under this object, one per frame, then unloads the bundle and hides the
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
public class PreLoad : MonoBehaviour {
    private string BundleURL = "file:///C:/cube.assetbundle";
    private List<string> curloadList;
    private Dictionary<string, string[]> loadListDict;
    // Use this for initialization
    void Start()
    {
        // Start replaces the field's starting value with the bundle's path in streaming assets.
        BundleURL = "file://" + Application.streamingAssetsPath + "/Chapter1.assetbundle";
        loadListDict = new Dictionary<string, string[]>();
        StartCoroutine(onPreLoad());
        Game.ViewManager.GetInstance().showLoading();
    }
    public IEnumerator onPreLoad()
    {
        AssetBundle bundle;
        // The WWW object is disposed once the bundle has been taken from it; the bundle itself
        // stays loaded.
        using (var asset = new WWW(BundleURL))
        {
            yield return asset;
            bundle = asset.assetBundle;

        }
        var jsonData = JsonHelper.readFile("PreLoad");
        yield return jsonData;
        if (((IDictionary)jsonData).Contains("Chapter1"))
        {
            var jdItems = jsonData["Chapter1"];
            for (int i = 0; i < jdItems.Count; i++)
            {
                // Entry i must hold the key "PreLoad" plus its own index, so the third entry needs
                // "PreLoad2".
                if (((IDictionary)jdItems[i]).Contains("PreLoad" + i))
                {
                    Debug.Log("PreLoad" + i);
                    if (jdItems[i]["PreLoad" + i] != null)
                    {
                        string loadItem = (string)jdItems[i]["PreLoad" + i];
                        loadListDict["PreLoad" + i] = loadItem.Split(',');
                    }
                }

            }
        }
        foreach (var preloadList in loadListDict)
        {
            foreach (var assetName in preloadList.Value)
            {
                Debug.Log(assetName);
                if (bundle != null && bundle.Contains(assetName))
                {
                    GameObject prefab = (GameObject)bundle.LoadAsset(assetName);
                    Vector3 localPos = prefab.transform.localPosition;
                    var obj = Instantiate(prefab);
                    obj.transform.parent = transform;
                    // Setting the parent keeps the world position, so the prefab's own local
                    // position is applied again afterwards.
                    obj.transform.localPosition = localPos;
                    obj.transform.localScale *= 4;
                }
                else
                {
                    Debug.LogError("没有找到" + assetName);
                }
                // Yields after each asset, spreading the instantiation over frames.
                yield return null;
            }

        }
        if (bundle != null)
            bundle.Unload(false);
        Game.ViewManager.GetInstance().hideLoading();


    }
    // Update is called once per frame
    void Update () {
	
	}
}

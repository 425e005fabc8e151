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
        // The path set at declaration is always replaced here by the chapter bundle in streaming
        // assets.
        BundleURL = "file://" + Application.streamingAssetsPath + "/Chapter1.assetbundle";
        loadListDict = new Dictionary<string, string[]>();
        StartCoroutine(onPreLoad());
        Game.ViewManager.GetInstance().showLoading();
    }
    public IEnumerator onPreLoad()
    {
        AssetBundle bundle;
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
                // Entry i must hold the key "PreLoad" plus its own index; entries under any other
                // key are skipped.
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
        // Every listed name is instantiated under this object at its prefab local position, scaled
        // up four times.
        foreach (var preObj in loadListDict)
        {
            foreach (var vObj in preObj.Value)
            {
                Debug.Log(vObj);
                if (bundle != null && bundle.Contains(vObj))
                {
                    GameObject tobj = (GameObject)bundle.LoadAsset(vObj);
                    Vector3 localPos = tobj.transform.localPosition;
                    var obj = Instantiate(tobj) as GameObject;
                    obj.transform.parent = transform;
                    obj.transform.localPosition = localPos;
                    obj.transform.localScale *= 4;
                }
                else
                {
                    Debug.LogError("没有找到" + vObj);
                }
                // At most one object is instantiated per frame, which keeps the loading screen
                // responsive.
                yield return null;
            }

        }
        // Passing false unloads only the bundle data, so objects already instantiated stay alive.
        if (bundle != null)
            bundle.Unload(false);
        Game.ViewManager.GetInstance().hideLoading();


    }
    // Update is called once per frame
    void Update () {
	
	}
}
